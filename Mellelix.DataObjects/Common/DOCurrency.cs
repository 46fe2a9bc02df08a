using Mellelix.DataObjects.Financials;

namespace Mellelix.DataObjects.Common
{
    /// <summary>An ISO currency; the active ones are those the client has set up.</summary>
    public partial class DOCurrency : DOBase
    {
        public int CurrencyID { get; set; }
        public string ShortCode { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsHomeCurrency { get; set; }

        /// <summary>Where the gains and losses on the currency's exchange go.</summary>
        public int RealisedGainLossAccountID { get; set; }
        public DOFinAccountGL RealisedGainLossAccount { get; set; }
    }
}
