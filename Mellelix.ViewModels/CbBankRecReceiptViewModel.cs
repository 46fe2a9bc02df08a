using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>A receipt banked by one banking method: new statement lines that share out its total.</summary>
    public class CbBankRecReceiptViewModel : CbBankRecViewModelBase
    {
        public List<DOFinBankingMethod> BankingMethods { get; private set; }

        public DOFinBankingMethod SelectedBankingMethod { get; set; }

        /// <summary>The amount received, tax included.</summary>
        public double TotalAmount { get; set; }

        public override void InitializeViewModel()
        {
            BankingMethods = ClientFinancial.GetBankingMethods();
            base.InitializeViewModel();
        }

        /// <summary>A receipt starts with no lines.</summary>
        protected override List<DOFinBankStatementTran> LoadStatementLines()
        {
            return new List<DOFinBankStatementTran>();
        }

        /// <summary>Posts the lines once they add up to the total; what was received includes its tax.</summary>
        protected override void PostStatement()
        {
            List<DOFinBankStatementTran> lines = StatementLinesSource.Where(x => !x.IsPosted && !IsBlank(x)).ToList();
            if (SelectedBankingMethod == null || Math.Round(lines.Sum(x => x.Credit - x.Debit), 2) != Math.Round(TotalAmount, 2))
            {
                _messageBoxService.ShowError("Choose the banking method, and share the total out over the lines.");
                return;
            }
            foreach (DOFinBankStatementTran line in lines)
            {
                line.Source = SelectedBankingMethod.Description;
                line.TaxMode = TaxModeType.Inclusive;
            }
            PostLines(lines);
        }
    }
}
