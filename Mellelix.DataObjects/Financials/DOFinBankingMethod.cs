namespace Mellelix.DataObjects.Financials
{
    /// <summary>How money reached the bank (cash, cheque, direct to bank ...).</summary>
    public partial class DOFinBankingMethod : DOBase
    {
        [Key]
        public int BankingMethodID { get; set; }
        public string Description { get; set; }
    }
}
