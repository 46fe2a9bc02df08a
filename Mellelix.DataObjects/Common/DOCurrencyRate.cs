using System;

namespace Mellelix.DataObjects.Common
{
    /// <summary>A currency's exchange rate from a date on: units of the currency for one unit of the home currency.</summary>
    public partial class DOCurrencyRate : DOBase
    {
        public int CurrencyRateID { get; set; }
        public int CurrencyID { get; set; }
        public DateTime RateDate { get; set; }
        public double ExchangeRate { get; set; }

        /// <summary>Entered by hand rather than taken from a rate feed.</summary>
        public bool IsManualRate { get; set; }
    }
}
