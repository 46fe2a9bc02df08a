using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>
    /// Bank reconciliation: the current statement of a bank account, whose lines are entered, dissected, saved,
    /// posted, reconciled and finally closed off.
    /// </summary>
    public class CbBankRecViewModel : CbBankRecViewModelBase
    {
        public CbBankRecViewModel()
        {
            SaveStatementCommand = new SimpleCommand(x => SaveStatement(), x => SelectedBankAccount != null);
            CloseOffCommand = new SimpleCommand(x => CloseOff(), x => SelectedBankAccount != null);
            ReconcileAllCommand = new SimpleCommand(x => SetReconciled(true));
            UnreconcileAllCommand = new SimpleCommand(x => SetReconciled(false));
            DissectionCommand = new SimpleCommand(x => Dissect(), x => CanDissect());
            SplitCommand = new SimpleCommand(x => Split(), x => SelectedStatementLine != null && SelectedStatementLine.IsPosted && !SelectedStatementLine.IsReconciled);
            SplitVM = new CbSplitViewModel(() => SelectedStatementLine);
        }

        public ICommand SaveStatementCommand { get; }
        public ICommand CloseOffCommand { get; }
        public ICommand ReconcileAllCommand { get; }
        public ICommand UnreconcileAllCommand { get; }
        public ICommand DissectionCommand { get; }
        public ICommand SplitCommand { get; }

        public CbSplitViewModel SplitVM { get; }

        /// <summary>The close-off date dialog of the last close-off.</summary>
        public EnterDateViewModel edVM { get; private set; }

        /// <summary>The close-off date the dialog offers; today when not set.</summary>
        public DateTime? CloseOffDate { get; set; }

        /// <summary>The audit number of the last close-off.</summary>
        public int ClosedAuditNum { get; private set; }

        /// <summary>Works the closing balance out; it is quick, so it runs at once.</summary>
        public Task CalculateStatementClosingBalanceAsync(double openingBalance)
        {
            CalculateStatementClosingBalance(openingBalance);
            return Task.CompletedTask;
        }

        /// <summary>The selected bank's current statement as stored.</summary>
        public List<DOFinBankStatementTran> GetStatementLinesSynchronous()
        {
            return ClientFinancial.GetBankStatementCurrent(SelectedBankAccount);
        }

        /// <summary>
        /// Checks that a dissected line's children add up to it. A tax inclusive line balances its children
        /// itself: the children entered tax exclusive are grossed up, and a rounding child takes what is left, if anything.
        /// </summary>
        public bool IsParentValid(DOFinBankStatementTran line, out bool auto, out bool statementCheck)
        {
            bool received = line.Credit != 0;
            auto = line.TaxMode == TaxModeType.Inclusive && line.Children.Count > 0;
            if (auto)
            {
                foreach (DOFinBankStatementTran child in line.Children.Where(x => x.TaxMode == TaxModeType.Exclusive))
                {
                    double tax = ClientFinancial.CalculateTax(child.TaxGroupID, child.TaxMode, Amount(child, received), out double net);
                    SetAmount(child, received, Math.Round(net + tax, 2));
                    child.TaxMode = TaxModeType.Inclusive;
                }
                double left = Math.Round(Amount(line, received) - line.Children.Sum(x => Amount(x, received)), 2);
                if (left != 0)
                {
                    DOFinBankStatementTran first = line.Children[0];
                    DOFinBankStatementTran rounding = ClientFinancial.CreateBankStatementTran(line.GLBankAccount);
                    rounding.Payee = "Rounding";
                    rounding.TransactionGLAccountID = first.TransactionGLAccountID;
                    rounding.TaxGroupID = first.TaxGroupID;
                    rounding.TaxMode = TaxModeType.Inclusive;
                    rounding.TransactionDate = line.TransactionDate;
                    rounding.IsReconciled = line.IsReconciled;
                    SetAmount(rounding, received, left);
                    line.Children.Add(rounding);
                }
            }
            statementCheck = Math.Round(line.Children.Sum(x => Amount(x, received)), 2) == Amount(line, received);
            return statementCheck;
        }

        private static double Amount(DOFinBankStatementTran line, bool received)
        {
            return received ? line.Credit : line.Debit;
        }

        private static void SetAmount(DOFinBankStatementTran line, bool received, double amount)
        {
            if (received)
                line.Credit = amount;
            else
                line.Debit = amount;
        }

        private void SaveStatement()
        {
            foreach (DOFinBankStatementTran line in StatementLinesSource.Where(x => !IsBlank(x)))
            {
                if (!line.IsPosted && line.HasChildren && !IsParentValid(line, out _, out _))
                {
                    _messageBoxService.ShowError("The dissection of a line does not add up to the line.");
                    return;
                }
                ClientFinancial.SaveBankStatementTran(line);
            }
        }

        /// <summary>
        /// Takes the reconciled lines off the current statement. Lines not yet posted are posted first, at a
        /// close-off date that is not before the last of their dates; a statement that does not balance is
        /// closed off only when the user says so.
        /// </summary>
        private void CloseOff()
        {
            List<DOFinBankStatementTran> reconciled = StatementLinesSource.Where(x => x.IsReconciled && !IsBlank(x)).ToList();
            string error = reconciled.Select(x => ClientFinancial.ValidateBankStatementTran(x)).FirstOrDefault(x => x != null);
            if (error != null)
            {
                _messageBoxService.ShowError(error);
                return;
            }

            DateTime closeOffDate = CloseOffDate ?? DateTime.Now;
            List<DOFinBankStatementTran> unposted = reconciled.Where(x => !x.IsPosted).ToList();
            if (unposted.Count > 0)
            {
                edVM = new EnterDateViewModel(closeOffDate, unposted.Max(x => x.TransactionDate));
                if (_uiVisualizerService.ShowDialog("EnterDateView", edVM) != true || !edVM.CanClose)
                    return;
                closeOffDate = edVM.Value.DataValue;
            }
            if (Variance != 0 && _messageBoxService.ShowYesNo("The statement does not balance. Close it off anyway?") != CustomDialogResults.Yes)
                return;

            foreach (DOFinBankStatementTran line in StatementLinesSource.Where(x => !IsBlank(x)))
                ClientFinancial.SaveBankStatementTran(line);
            PostLines(unposted);
            ClosedAuditNum = ClientFinancial.CloseOffBankStatement(SelectedBankAccount, reconciled, closeOffDate).AuditNum;
            SelectedBankAccount.BankAccount = ClientFinancial.GetBankAccountByGL(SelectedBankAccount.AccountID);
            GetStatementLines();
        }

        private void SetReconciled(bool isReconciled)
        {
            foreach (DOFinBankStatementTran line in StatementLinesSource)
                line.IsReconciled = isReconciled;
        }

        private bool CanDissect()
        {
            DOFinBankStatementTran line = SelectedStatementLine;
            return line != null && !line.IsPosted && (line.Credit != 0 || line.Debit != 0) && line.ParentStatementTranID == 0 && !line.HasChildren;
        }

        /// <summary>Starts the dissection of the selected line with one child that carries all of it.</summary>
        private void Dissect()
        {
            DOFinBankStatementTran child = (DOFinBankStatementTran)SelectedStatementLine.Clone();
            child.BankStatementTranID = 0;
            child.Children = new List<DOFinBankStatementTran>();
            SelectedStatementLine.Children.Add(child);
        }

        /// <summary>Splits part of the selected posted line off into a line of its own.</summary>
        private void Split()
        {
            SplitVM.PayeeReference = null;
            SplitVM.SplitAmount.DataValue = 0;
            if (_uiVisualizerService.ShowDialog("CbSplitView", SplitVM) != true || !SplitVM.IsValid)
                return;
            ClientFinancial.SplitBankStatementTran(SelectedStatementLine, SplitVM.SplitAmount.DataValue, SplitVM.PayeeReference);
            GetStatementLines();
        }
    }
}
