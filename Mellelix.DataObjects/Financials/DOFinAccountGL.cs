namespace Mellelix.DataObjects.Financials
{
    /// <summary>A general-ledger account.</summary>
    public partial class DOFinAccountGL : DOBase
    {
        [Key]
        public int AccountID { get; set; }
        public string AccountCode { get; set; }
        public string Name { get; set; }
    }
}
