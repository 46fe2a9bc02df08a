namespace Mellelix.DataObjects.Financials
{
    /// <summary>The rate of a tax group and the GL accounts its tax is posted to.</summary>
    public partial class DOFinTaxRate : DOBase
    {
        [Key]
        public int TaxRateID { get; set; }
        public int TaxGroupID { get; set; }
        public double Rate { get; set; }

        /// <summary>Tax collected on money received.</summary>
        public int SalesTaxAccountID { get; set; }

        /// <summary>Tax paid on money spent.</summary>
        public int PurchaseTaxAccountID { get; set; }
    }
}
