/*
 * Lists only the posted lines of the selected bank's current statement, and reverses the chosen
 * one once the user answers Yes. The constructor loads the accounts itself and selects the first,
 * so the list is filled when the screen is made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>Reverses a posted bank transaction of the selected bank account.</summary>
    public class CbReverseBankTranViewModel : CbBankRecViewModelBase
    {
        public CbReverseBankTranViewModel()
        {
            ReverseCommand = new SimpleCommand(x => Reverse(), x => SelectedStatementLine != null);
            InitializeViewModel();
        }

        public ICommand ReverseCommand { get; }

        /// <summary>Only posted lines can be reversed.</summary>
        protected override List<DOFinBankStatementTran> LoadStatementLines()
        {
            return base.LoadStatementLines().Where(x => x.IsPosted).ToList();
        }

        private void Reverse()
        {
            if (_messageBoxService.ShowYesNo("Reverse the transaction of " + SelectedStatementLine.Payee + "?") != CustomDialogResults.Yes)
                return;
            // Reloading afterwards clears the selection, which disables the command until another
            // line is picked.
            ClientFinancial.ReverseBankStatementTran(SelectedStatementLine);
            GetStatementLines();
        }
    }
}
