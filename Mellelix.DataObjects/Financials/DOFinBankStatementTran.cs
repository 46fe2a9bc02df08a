using System;
using System.Collections.Generic;
using Mellelix.CommonUtilities;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>
    /// A bank statement line. Credit is money into the bank, Debit money out. A dissected line has children
    /// (ParentStatementTranID points to the parent); a line still on the current statement has BankStatementID 0.
    /// </summary>
    public partial class DOFinBankStatementTran : DOBase
    {
        private bool hasChildren;

        [Key]
        public int BankStatementTranID { get; set; }
        public int ParentStatementTranID { get; set; }
        public int BankStatementID { get; set; }
        public int GLBankAccountID { get; set; }
        public DOFinAccountGL GLBankAccount { get; set; }
        public string Code { get; set; }
        public string Payee { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        public double Credit { get; set; }
        public double Debit { get; set; }
        public int TaxGroupID { get; set; }
        public TaxModeType TaxMode { get; set; }
        public int TransactionGLAccountID { get; set; }
        public DOFinAccountGL TransactionGLAccount { get; set; }
        public DateTime TransactionDate { get; set; }

        /// <summary>The rate entered for a line between two currencies.</summary>
        public double EnteredExchangeRate { get; set; }

        /// <summary>The rate the line was posted at.</summary>
        public double ExchangeRate { get; set; }

        /// <summary>The grid's exchange rate column: the rate as entered.</summary>
        public double ExchangeRateUser
        {
            get { return EnteredExchangeRate; }
            set { EnteredExchangeRate = value; }
        }

        public bool IsReconciled { get; set; }
        public bool IsPosted { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>The audit number of the posting.</summary>
        public int AuditNum { get; set; }

        /// <summary>The grid's editable-state image.</summary>
        public object ImageForIsEditable { get; set; }

        /// <summary>The dissection of the line; not stored with the row, filled on load.</summary>
        public List<DOFinBankStatementTran> Children { get; set; }

        public bool HasChildren
        {
            get { return hasChildren || (Children != null && Children.Count > 0); }
            set { hasChildren = value; }
        }
    }
}
