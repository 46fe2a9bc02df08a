using System;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>A closed-off bank statement: the reconciled lines it took off the current statement point to it.</summary>
    public partial class DOFinBankStatement : DOBase
    {
        [Key]
        public int BankStatementID { get; set; }
        public int AccountID { get; set; }
        public DateTime CloseOffDate { get; set; }
        public double ClosingBalance { get; set; }
        public int AuditNum { get; set; }
    }
}
