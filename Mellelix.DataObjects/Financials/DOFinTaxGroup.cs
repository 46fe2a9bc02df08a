namespace Mellelix.DataObjects.Financials
{
    public partial class DOFinTaxGroup : DOBase
    {
        [Key]
        public int TaxGroupID { get; set; }
        public string TaxGroup { get; set; }
    }
}
