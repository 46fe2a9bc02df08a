namespace Mellelix.DataObjects.Common
{
    /// <summary>An ISO currency; the active ones are those the client has set up.</summary>
    public partial class DOCurrency : DOBase
    {
        public int CurrencyID { get; set; }
        public string ShortCode { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}
