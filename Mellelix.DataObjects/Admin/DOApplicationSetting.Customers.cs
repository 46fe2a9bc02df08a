namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>The GL account that customer invoices are owed on (debtors control).</summary>
        public int Financials_CtlLnkCustomerControl { get; set; }

        /// <summary>The GL account that customer invoices' sales are posted to: "1050" Sales.</summary>
        public int Financials_CtlLnkSales { get; set; } = 393;
    }
}
