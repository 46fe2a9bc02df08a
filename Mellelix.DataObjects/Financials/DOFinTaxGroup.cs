namespace Mellelix.DataObjects.Financials
{
    public partial class DOFinTaxGroup : DOBase
    {
        [Key]
        public int TaxGroupID { get; set; }
        public string TaxGroup { get; set; }
        public TaxGroupType GroupType { get; set; }
        public bool IsActive { get; set; }
    }

    public enum TaxGroupType
    {
        Standard,
        ZeroRated,
        Exempt,
        /// <summary>GST paid to customs: the whole amount is tax.</summary>
        Customs
    }
}
