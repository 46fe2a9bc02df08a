namespace Mellelix.DataObjects.Financials
{
    /// <summary>The balance of a GL account at a date: debits less credits.</summary>
    public partial class DOFinAccountBalance : DOBase
    {
        public int AccountID { get; set; }
        public double Total { get; set; }
    }
}
