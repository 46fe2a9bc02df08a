namespace Mellelix.DataObjects.Financials
{
    /// <summary>A region that tax groups apply to.</summary>
    public partial class DOFinTaxRegion : DOBase
    {
        [Key]
        public int TaxRegionID { get; set; }
        public string TaxRegion { get; set; }
    }
}
