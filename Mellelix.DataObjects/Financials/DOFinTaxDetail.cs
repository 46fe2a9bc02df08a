using System;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>The tax record of one posted transaction, for the tax return.</summary>
    public partial class DOFinTaxDetail : DOBase
    {
        [Key]
        public int TaxDetailID { get; set; }
        public int AuditNum { get; set; }
        public int TaxGroupID { get; set; }
        public DateTime TaxDate { get; set; }
        public double TotalAmount { get; set; }
        public double TaxAmount { get; set; }
    }
}
