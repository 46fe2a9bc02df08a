using Mellelix.DataObjects.Common;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>A general-ledger account.</summary>
    public partial class DOFinAccountGL : DOBase
    {
        [Key]
        public int AccountID { get; set; }
        public string AccountCode { get; set; }
        public string Name { get; set; }
        public int Version { get; set; }
        public double SortNumber { get; set; }
        public FinancialObjectType FinObjectTypeID { get; set; }

        /// <summary>The currency of a foreign-currency (bank) account; 0 for the home currency.</summary>
        public int CurrencyID { get; set; }
        public DOCurrency Currency { get; set; }

        /// <summary>On an exchange adjustment account: the foreign-currency bank account whose home value it makes up.</summary>
        public int ForeignCurrencyParentID { get; set; }

        /// <summary>The bank details when the account is a bank account (filled on load, stored in its own table).</summary>
        public DOFinAccountBank BankAccount { get; set; }
    }

    public enum FinancialObjectType
    {
        Gl
    }
}
