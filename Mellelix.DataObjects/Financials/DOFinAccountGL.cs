namespace Mellelix.DataObjects.Financials
{
    /// <summary>A general-ledger account.</summary>
    public partial class DOFinAccountGL : DOBase
    {
        [Key]
        public int AccountID { get; set; }
        public string AccountCode { get; set; }
        public string Name { get; set; }

        /// <summary>The bank details when the account is a bank account (filled on load, stored in its own table).</summary>
        public DOFinAccountBank BankAccount { get; set; }
    }
}
