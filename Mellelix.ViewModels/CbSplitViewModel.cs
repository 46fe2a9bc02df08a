using System;
using Cinch;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>The split dialog: the amount to split off a posted statement line, and the new line's payee.</summary>
    public class CbSplitViewModel : InfEditableValidatingViewModelBase
    {
        private readonly Func<DOFinBankStatementTran> line;

        public CbSplitViewModel(Func<DOFinBankStatementTran> line)
        {
            this.line = line;
        }

        public string PayeeReference { get; set; }

        public DataWrapper<double> SplitAmount { get; } = new DataWrapper<double>();

        /// <summary>A payee, and an amount above zero that leaves part of the line.</summary>
        public bool IsValid
        {
            get
            {
                DOFinBankStatementTran statementLine = line();
                return statementLine != null && !string.IsNullOrEmpty(PayeeReference) && SplitAmount.DataValue > 0
                    && SplitAmount.DataValue < Math.Max(statementLine.Credit, statementLine.Debit);
            }
        }
    }
}
