namespace Mellelix.DataObjects.Financials
{
    public partial class DOFinTaxGroup : DOBase
    {
        public int TaxGroupID { get; set; }
        public string TaxGroup { get; set; }
    }
}
