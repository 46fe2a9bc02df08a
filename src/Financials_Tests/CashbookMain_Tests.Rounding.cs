/*
 * Tests how the cashbook bank-reconciliation view model handles cent rounding and a transfer
 * between two bank accounts. Most tests build a view model through GetDefaultViewModel, which is
 * passed a boolean and two amounts. Each test then runs the close-off or save-statement command
 * and reads the results back through ClientFinancial, either as posted journals or as the current
 * bank statement. A failed check calls Assert.Fail with the actual and expected values. The last
 * test builds its own statement line and queues dialog answers before running the commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.BFClient;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        
        /// <summary>
        /// Closes off a 369.56 credit and checks that the 1000 bank debit is matched by two
        /// transaction journals and one tax journal.
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void RoundingCreditLessThanAmount_Valid()
        {
            // Called with true, 369.56 and 0; the debit tests below pass false, 0 and 369.57
            // instead.
            CbBankRecViewModel vm = GetDefaultViewModel(true, 369.56, 0);
            vm.CloseOffCommand.Execute(true);
            // A window from one day before now to one day after picks up the journals just posted
            // by the close-off. Each list is read at index 0 or 1, so a missing journal throws an
            // out-of-range error rather than reaching the Assert.Fail message.
            var cashJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(393, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            // The expected amounts balance: 500.01 + 369.56 + 130.43 = 1000.00, which is the bank
            // debit.
            if ((bankJournals[0]).Debit != 1000) Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", (bankJournals[0]).Debit));
            if ((cashJournals[0]).Credit != 500.01) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 500.01", (cashJournals[0]).Credit));
            if ((cashJournals[1]).Credit != 369.56) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 369.56", (cashJournals[1]).Credit));
            if ((taxJournals[0]).Credit != 130.43) Assert.Fail(string.Format("Tax Journal: {0}  Expected 130.43", (taxJournals[0]).Credit));

            // This is reached only when none of the Assert.Fail checks above has fired.
            Assert.IsTrue(true);
        }

        /// <summary>
        /// Saves the statement without closing off and checks how the 1000 credit line is split
        /// into child lines.
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void BankStatementSaved_CreditValid()
        {
            CbBankRecViewModel vm = GetDefaultViewModel(true, 369.57, 0);
            bool auto, statementcheck;
            // IsParentValid runs on the selected line before the save, and its two out results are
            // not checked.
            vm.IsParentValid(vm.SelectedStatementLine, out auto, out statementcheck);
            vm.SaveStatementCommand.Execute(true);
            List<DOFinBankStatementTran> statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);

            if ((statement[0]).Credit != 1000) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 1000.00", (statement[0]).Credit));
            // The save is expected to produce three child lines under the parent.
            if ((statement[0]).Children.Count != 3) Assert.Fail(string.Format("Bank Statement Child Count: {0}  Expected 3", (statement[0]).Children.Count));
            // The children must add back to the parent: 575 + 425.01 - 0.01 = 1000.00.
            if ((statement[0]).Children[0].Credit != 575) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 575.00", (statement[0]).Children[0].Credit));
            if ((statement[0]).Children[1].Credit != 425.01) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 425.01", (statement[0]).Children[1].Credit));
            if ((statement[0]).Children[2].Credit != -0.01) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected -0.01", (statement[0]).Children[2].Credit));

            Assert.IsTrue(true);
        }

        [TestMethod()]
        [TestCategory("Cashbook")]
        public void BankStatementSavedTwice_OneRoundingChild()
        {
            // The children gross up to 575 and 424.99, so the first save adds a rounding child of
            // 0.01; after it the children add up to the line, and the second save adds none.
            CbBankRecViewModel vm = GetDefaultViewModel(true, 369.56, 0);
            // Two saves run back to back on the same view model, so this checks what a repeated
            // save adds.
            vm.SaveStatementCommand.Execute(true);
            vm.SaveStatementCommand.Execute(true);
            List<DOFinBankStatementTran> statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);

            // CollectionAssert.AreEqual compares the count and the order as well as the values, so
            // a second rounding child or a reordered child fails the test.
            CollectionAssert.AreEqual(new[] { 575, 424.99, 0.01 }, statement[0].Children.Select(x => x.Credit).ToList());
        }

        [TestMethod()]
        [TestCategory("Cashbook")]
        public void RoundingCreditGreaterThanAmount_Valid()
        {
            // Takes the same 369.57 credit input as BankStatementSaved_CreditValid, but closes off
            // instead of only saving.
            CbBankRecViewModel vm = GetDefaultViewModel(true, 369.57, 0);
            vm.CloseOffCommand.Execute(true);
            var cashJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(393, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            // Here the bank side comes to 999.99: 499.99 + 369.57 + 130.43 = 999.99.
            if ((bankJournals[0]).Debit != 999.99) Assert.Fail(string.Format("Bank Journal: {0}  Expected 999.99", (bankJournals[0]).Debit));
            if ((cashJournals[0]).Credit != 499.99) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 499.99", (cashJournals[0]).Credit));
            if ((cashJournals[1]).Credit != 369.57) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 369.57", (cashJournals[1]).Credit));
            if ((taxJournals[0]).Credit != 130.43) Assert.Fail(string.Format("Tax Journal: {0}  Expected 130.43", (taxJournals[0]).Credit));

            Assert.IsTrue(true);
        }

        [TestMethod()]
        [TestCategory("Cashbook")]
        public void RoundingDebitLessThanAmount_Valid()
        {
            // This is the debit-side counterpart: false, 0 and 369.57, with journals read from
            // accounts 404 and 460 instead of 393 and 459.
            CbBankRecViewModel vm = GetDefaultViewModel(false, 0, 369.57);
            vm.CloseOffCommand.Execute(true);
            var cashJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(404, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(460, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            if ((bankJournals[0]).Credit != 1000) Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", (bankJournals[0]).Credit));
            if ((cashJournals[0]).Debit != 500.01) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 500.01", (cashJournals[0]).Debit));
            if ((cashJournals[1]).Debit != 369.57) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 369.57", (cashJournals[1]).Debit));
            // Checking the count first makes sure the rounding produced exactly one tax journal,
            // not an extra correcting entry.
            if (taxJournals.Count != 1) Assert.Fail(string.Format("Tax Journals Count: {0}  Expected 1", taxJournals.Count));
            if ((taxJournals[0]).Debit != 130.44) Assert.Fail(string.Format("Tax Journal: {0}  Expected 130.44", (taxJournals[0]).Debit));

            Assert.IsTrue(true);
        }

        [TestMethod()]
        [TestCategory("Cashbook")]
        public void BankStatementSaved_DebitValid()
        {
            // This is the debit version of BankStatementSaved_CreditValid, with the same split
            // expected on the Debit column.
            CbBankRecViewModel vm = GetDefaultViewModel(false, 0, 369.57);
            bool auto, statementcheck;
            vm.IsParentValid(vm.SelectedStatementLine, out auto, out statementcheck);
            vm.SaveStatementCommand.Execute(true);
            List<DOFinBankStatementTran> statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);

            if ((statement[0]).Debit != 1000) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 1000.00", (statement[0]).Debit));
            if ((statement[0]).Children.Count != 3) Assert.Fail(string.Format("Bank Statement Child Count: {0}  Expected 3", (statement[0]).Children.Count));
            if ((statement[0]).Children[0].Debit != 575) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 575.00", (statement[0]).Children[0].Debit));
            if ((statement[0]).Children[1].Debit != 425.01) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected 425.01", (statement[0]).Children[1].Debit));
            // 575 + 425.01 - 0.01 = 1000.00, so the children balance the parent debit.
            if ((statement[0]).Children[2].Debit != -0.01) Assert.Fail(string.Format("Bank Statement Line: {0}  Expected -0.01", (statement[0]).Children[2].Debit));

            Assert.IsTrue(true);
        }

        [TestMethod()]
        [TestCategory("Cashbook")]
        public void RoundingDebitGreaterThanAmount_Valid()
        {
            // Uses the same inputs, and expects the same journals, as
            // RoundingDebitLessThanAmount_Valid.
            CbBankRecViewModel vm = GetDefaultViewModel(false, 0, 369.57);
            vm.CloseOffCommand.Execute(true);
            var cashJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(404, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            var taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(460, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1), true);
            if ((bankJournals[0]).Credit != 1000) Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", (bankJournals[0]).Credit));
            if ((cashJournals[0]).Debit != 500.01) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 500.01", (cashJournals[0]).Debit));
            if ((cashJournals[1]).Debit != 369.57) Assert.Fail(string.Format("Transaction Journal: {0}  Expected 369.57", (cashJournals[1]).Debit));
            if (taxJournals.Count != 1) Assert.Fail(string.Format("Tax Journals Count: {0}  Expected 1", taxJournals.Count));
            if ((taxJournals[0]).Debit != 130.44) Assert.Fail(string.Format("Tax Journal: {0}  Expected 130.44", (taxJournals[0]).Debit));

            Assert.IsTrue(true);
        }

        /// <summary>
        /// Closes off a 1000 credit coded to the second bank account and checks that it moves to
        /// that account instead of being posted as an ordinary transaction.
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void FundsTransferCredit_Valid()
        {
            // Built directly rather than through GetDefaultViewModel, so the test chooses its bank
            // accounts itself; BankAccounts needs at least two entries.
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];
            (InfEditableValidatingViewModelBase._uiVisualizerService as TestUIVisualizerService).ShowDialogResultResponders.Enqueue(() => true);
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
            // The dialog and yes/no answers queued just above are consumed in order by prompts
            // that this command or the close-off raises, so they must be in place before either
            // command runs.
            vm.AddNewLineCommand.Execute(true);
            // The new line is taken as the last one in StatementLinesSource, which is where
            // AddNewLineCommand is expected to have put it.
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            // The date is taken once and reused for the transaction date and for the journal
            // search window, so both refer to the same moment.
            var date = DateTime.Now;
            // Both the code and the GL account point at the second bank account, which is what
            // makes this line a transfer between the two accounts.
            vm.SelectedStatementLine.Code = vm.BankAccounts[1].AccountCode;
            vm.SelectedStatementLine.Payee = "Unit Test Funds Transfer";
            vm.SelectedStatementLine.Credit = 1000;
            vm.SelectedStatementLine.Description = "UnitTest";
            var taxes = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // FirstOrDefault returns null when no tax group name contains "Exempt", and the next
            // line would then throw a NullReferenceException.
            var exempt = taxes.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            vm.SelectedStatementLine.TaxGroupID = exempt.TaxGroupID;
            vm.SelectedStatementLine.TransactionGLAccountID = vm.BankAccounts[1].AccountID;
            vm.SelectedStatementLine.TransactionDate = date;
            vm.SelectedStatementLine.TaxMode = TaxModeType.None;
            vm.SelectedStatementLine.IsReconciled = true;
            vm.SelectedStatementLine.IsPosted = false;
            vm.CloseOffCommand.Execute(true);
            var s1 = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.BankAccounts[0]);
            var s2 = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.BankAccounts[1]);
            var bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.BankAccounts[0].AccountID, date.AddDays(-1), date.AddDays(1), true);
            var bankJournals2 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.BankAccounts[1].AccountID, date.AddDays(-1), date.AddDays(1), true);
            var taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, date.AddDays(-1), date.AddDays(1), true);

            // After the close-off, the first account's current statement must be empty.
            if (s1.Count != 0) Assert.Fail("Bank statement transactions were not closed off.");
            // The 1000 credit on the first account reappears as a 1000 debit line on the second
            // account's statement.
            if (s2[0].Debit != 1000) Assert.Fail(string.Format("Bank Statement Line 2 Debit: {0}  Expected 1000.00", s2[0].Debit));
            if ((bankJournals[0]).Debit != 1000) Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", (bankJournals)[0].Debit));
            if ((bankJournals2[0]).Credit != 1000) Assert.Fail(string.Format("Bank Journal Two: {0}  Expected 1000.00", (bankJournals2[0]).Credit));
            // An exempt line with TaxMode None must post nothing to account 459, so any journal
            // found there fails the test.
            if (taxJournals.Count > 0) Assert.Fail(string.Format("Tax Journal Count: {0}  Expected 0", taxJournals.Count));

            Assert.IsTrue(true);
        }
    }
}
