using Mellelix.DataObjects.Common;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>The bank details of a GL account that is a bank account.</summary>
    public partial class DOFinAccountBank : DOBase
    {
        [Key]
        public int BankAccountID { get; set; }
        public int AccountID { get; set; }
        public DOFinAccountGL GLAccount { get; set; }
        public string BankAccountNumber { get; set; }
        public int CountryID { get; set; }
        public DOCountry Country { get; set; }
        public int NextChequeNumber { get; set; }
        public int Version { get; set; }

        /// <summary>The balance the next statement starts from: the closing balance of the last close-off.</summary>
        public double OpeningBankRecBal { get; set; }
    }
}
