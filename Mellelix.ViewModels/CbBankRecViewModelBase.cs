/*
 * Keeps the bank accounts, the statement lines of the selected account, and the balances worked
 * out from those lines. Setting SelectedBankAccount reloads the lines through the overridable
 * LoadStatementLines, clears the selected line and recalculates ClosingBalance. Changing either
 * balance also raises a change for Variance. Subclasses choose which lines load and how posting
 * works, and they post through PostLines. PostLines checks every line before it saves or posts any
 * of them. InitializeViewModel selects an account, and both commands stay disabled until one is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cinch;
using Mellelix.BFClient;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>
    /// What the bank reconciliation, receipt and reversal screens share: the bank accounts, the selected bank's
    /// statement lines, adding and posting lines, and the closing balance.
    /// </summary>
    public class CbBankRecViewModelBase : InfEditableValidatingViewModelBase
    {
        private DOFinAccountGL selectedBankAccount;
        private DOFinBankStatementTran selectedStatementLine;
        private double closingBalance;
        private double currentBalance;

        public CbBankRecViewModelBase()
        {
            // AddNewLine builds the line for SelectedBankAccount, so it depends on this check.
            AddNewLineCommand = new SimpleCommand(x => AddNewLine(), x => SelectedBankAccount != null);
            PostStatementCommand = new SimpleCommand(x => PostStatement(), x => SelectedBankAccount != null);
        }

        public ObservableCollection<DOFinAccountGL> BankAccounts { get; private set; } = new ObservableCollection<DOFinAccountGL>();

        /// <summary>Selecting a bank account loads its statement lines.</summary>
        public DOFinAccountGL SelectedBankAccount
        {
            get { return selectedBankAccount; }
            set
            {
                selectedBankAccount = value;
                NotifyPropertyChanged(nameof(SelectedBankAccount));
                // This runs on every set, even for the same account or for null. A null account
                // loads an empty list and gives a closing balance of 0.
                GetStatementLines();
            }
        }

        public ObservableCollection<DOFinBankStatementTran> StatementLinesSource { get; private set; } = new ObservableCollection<DOFinBankStatementTran>();

        public DOFinBankStatementTran SelectedStatementLine
        {
            get { return selectedStatementLine; }
            set
            {
                selectedStatementLine = value;
                NotifyPropertyChanged(nameof(SelectedStatementLine));
            }
        }

        /// <summary>The book balance: the opening balance plus the reconciled lines.</summary>
        public double ClosingBalance
        {
            get { return closingBalance; }
            set
            {
                closingBalance = value;
                NotifyPropertyChanged(nameof(ClosingBalance));
                // Variance is derived from both balances, so each balance setter raises a change
                // for it as well.
                NotifyPropertyChanged(nameof(Variance));
            }
        }

        /// <summary>The balance on the bank's statement.</summary>
        public double CurrentBalance
        {
            get { return currentBalance; }
            set
            {
                currentBalance = value;
                NotifyPropertyChanged(nameof(CurrentBalance));
                NotifyPropertyChanged(nameof(Variance));
            }
        }

        public double Variance
        {
            // Rounded to cents, so noise from adding doubles reads as balanced. A closing balance
            // of 1250.40 and a current balance of 1200.00 give 50.4, while a difference of
            // 0.0000001 gives 0.
            get { return Math.Round(ClosingBalance - CurrentBalance, 2); }
        }

        public ICommand AddNewLineCommand { get; }

        public ICommand PostStatementCommand { get; }

        protected ClientFinancial ClientFinancial
        {
            get { return CurrentClientHelper.ClientFinancial; }
        }

        public virtual void InitializeViewModel()
        {
            GetAllBankAccountsFromDatabase();
        }

        /// <summary>Reloads the bank accounts, keeping the selected one.</summary>
        public void GetAllBankAccountsFromDatabase()
        {
            // The ID is read before the list is replaced. If no account matches it, including when
            // nothing was selected, the first account is taken. With no accounts at all the
            // selection becomes null.
            int selectedID = SelectedBankAccount == null ? 0 : SelectedBankAccount.AccountID;
            BankAccounts = new ObservableCollection<DOFinAccountGL>(ClientFinancial.GetBankAccounts());
            NotifyPropertyChanged(nameof(BankAccounts));
            // This goes through the property, not the field, so the statement lines reload even
            // when the same account is kept.
            SelectedBankAccount = BankAccounts.FirstOrDefault(x => x.AccountID == selectedID) ?? BankAccounts.FirstOrDefault();
        }

        /// <summary>Reloads the statement lines of the selected bank and works out the closing balance.</summary>
        public void GetStatementLines()
        {
            // A new collection replaces the old one, so only the change notification lets a bound
            // view see it. Lines added but not yet saved are no longer listed.
            StatementLinesSource = new ObservableCollection<DOFinBankStatementTran>(LoadStatementLines());
            NotifyPropertyChanged(nameof(StatementLinesSource));
            // The old selected line is not in the new collection, so the selection is cleared.
            SelectedStatementLine = null;
            CalculateStatementClosingBalance();
        }

        protected virtual List<DOFinBankStatementTran> LoadStatementLines()
        {
            return SelectedBankAccount == null ? new List<DOFinBankStatementTran>() : ClientFinancial.GetBankStatementCurrent(SelectedBankAccount);
        }

        public void CalculateStatementClosingBalance()
        {
            CalculateStatementClosingBalance(SelectedBankAccount == null ? 0 : SelectedBankAccount.BankAccount.OpeningBankRecBal);
        }

        public void CalculateStatementClosingBalance(double openingBalance)
        {
            // Only reconciled lines count, with credits adding and debits subtracting. An opening
            // balance of 1000, a reconciled credit of 200, a reconciled debit of 50.25 and an
            // unreconciled credit of 500 give 1149.75.
            ClosingBalance = Math.Round(openingBalance + StatementLinesSource.Where(x => x.IsReconciled).Sum(x => x.Credit - x.Debit), 2);
        }

        /// <summary>A line with no amount is not saved or posted.</summary>
        protected static bool IsBlank(DOFinBankStatementTran line)
        {
            return line.Credit == 0 && line.Debit == 0 && !line.HasChildren;
        }

        private void AddNewLine()
        {
            // The new line is selected straight away so that it can be edited in place.
            DOFinBankStatementTran line = ClientFinancial.CreateBankStatementTran(SelectedBankAccount);
            StatementLinesSource.Add(line);
            SelectedStatementLine = line;
        }

        /// <summary>Posts every line not yet posted; the lines stay on the statement.</summary>
        protected virtual void PostStatement()
        {
            // Blank lines are left out, so a line that was added but never filled in is neither
            // validated nor posted.
            PostLines(StatementLinesSource.Where(x => !x.IsPosted && !IsBlank(x)).ToList());
        }

        /// <summary>Saves and posts the lines, or posts none of them when one is not complete.</summary>
        protected bool PostLines(List<DOFinBankStatementTran> lines)
        {
            // Select is lazy, so validation stops at the first line that returns a message, and
            // nothing has been saved by then.
            string error = lines.Select(x => ClientFinancial.ValidateBankStatementTran(x)).FirstOrDefault(x => x != null);
            if (error != null)
            {
                _messageBoxService.ShowError(error);
                return false;
            }
            foreach (DOFinBankStatementTran line in lines)
            {
                // Each line is saved before it is posted. An empty list does nothing and returns
                // true.
                ClientFinancial.SaveBankStatementTran(line);
                ClientFinancial.PostBankStatementTran(line);
            }
            return true;
        }
    }
}
