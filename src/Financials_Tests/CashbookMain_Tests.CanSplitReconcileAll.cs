/*
 * Tests the bank reconciliation view model's split, reconcile-all and unreconcile-all commands on
 * one statement line built from scratch. Each test makes a fresh CbBankRecViewModel, initializes
 * it, selects the first bank account and queues an OK answer on the shared message box service. It
 * then adds a line, fills it as a tax-inclusive GST credit against GL code 1050, and sets
 * IsReconciled and IsPosted last. Across the four split tests, only the unreconciled and posted
 * combination lets SplitCommand run. The last two tests check that the bulk commands flip
 * IsReconciled on the selected line.
 */
using System;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Cinch;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests :TestBase
    {
        /// <summary>
        /// Invalid transaction.
        /// Asserts that even if you are a reconciled line with non-blank GL account etc, 
        /// it cannot anythink with unblank GL account etc.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void CanSplitStatementLine_Invalid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            // InitializeViewModel has to run before BankAccounts is read, and indexing element 0
            // throws if the view model finds no bank accounts.
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];
            
            // The responder goes on a static field of the view model base class, so it is shared
            // by every view model in the run. If that field does not hold a TestMessageBoxService,
            // the as-cast gives null and the next line throws NullReferenceException.
            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            // Last() relies on AddNewLineCommand appending the new line to the end of
            // StatementLinesSource; on an empty source it throws InvalidOperationException.
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // Contains is case-sensitive, and FirstOrDefault gives null when no tax group name
            // holds "GST", so the next line would throw NullReferenceException rather than fail an
            // assertion.
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            // The GL account is looked up by the same code written to Code, so the line's code and
            // its account ID point at one account; a null result would make the next line throw.
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line a reconciled line 
            target.SelectedStatementLine.IsReconciled = true; 
            // The two flags are set after every other field, so CanExecute sees a complete line
            // and only the flag combination differs between the split tests. Here it is reconciled
            // and not posted, and split is refused.
            target.SelectedStatementLine.IsPosted = false;
            Assert.AreEqual(false, target.SplitCommand.CanExecute(true));
        }

        /// <summary>
        /// This case is neither reconciled nor posted, and split is still refused, so being
        /// unreconciled alone is not enough.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void CanSplitStatementLineNotPosted_Invalid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];

            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line an unreconciled line 
            target.SelectedStatementLine.IsReconciled = false;
            // The setup is identical to the first test, so the refusal comes only from IsPosted
            // being false while the line is unreconciled.
            target.SelectedStatementLine.IsPosted = false;
            Assert.AreEqual(false, target.SplitCommand.CanExecute(true));
        }

        /// <summary>
        /// Invalid transaction.
        /// Asserts that even if you are a reconciled line with non-blank GL account etc, 
        /// it cannot anythink with unblank GL account etc.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void CanSplitStatementLineReconciled_Invalid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            // This case is reconciled and posted; posting alone is not enough while the line is
            // reconciled.
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];

            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line a reconciled line 
            target.SelectedStatementLine.IsReconciled = true;
            // With both flags true, the assertion shows a reconciled line blocks split even after
            // posting.
            target.SelectedStatementLine.IsPosted = true;
            Assert.AreEqual(false, target.SplitCommand.CanExecute(true));
        }

        /// <summary>
        /// This is the one combination the split tests accept: posted and not reconciled. Together
        /// the four tests cover all four pairs of the two flags, with exactly one yielding true.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void CanSplitStatementLine_Valid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];

            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line an unreconciled line 
            target.SelectedStatementLine.IsReconciled = false;
            // This flag pair is the only difference from the second test, where the same
            // unreconciled line was refused.
            target.SelectedStatementLine.IsPosted = true;
            // Only CanExecute is checked here; the split itself is not executed, so the line is
            // left unchanged.
            Assert.AreEqual(true, target.SplitCommand.CanExecute(true));
        }

        /// <summary>
        /// Starts from an unreconciled, unposted line, the pair on which split was refused, and
        /// checks that the bulk reconcile command still marks it reconciled.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void ReconcileAll_Valid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];

            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line an unreconciled line 
            target.SelectedStatementLine.IsReconciled = false;
            // The line is unposted when the command runs, and the assertion shows this does not
            // stop it being marked reconciled.
            target.SelectedStatementLine.IsPosted = false;
            // The command runs over the bank account's lines rather than the selection alone. The
            // assertion reads the selected line afterwards, so it relies on the selection still
            // pointing at the added line.
            target.ReconcileAllCommand.Execute(true); // clear the bank line
            // This reads the flag from the same object reference captured before the command, so
            // it passes only if the command updates that instance in place.
            Assert.AreEqual(true, target.SelectedStatementLine.IsReconciled);
        }

        /// <summary>
        /// This mirrors the reconcile-all test with the flag starting true, checking that the bulk
        /// command reverses it on the same line.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void UnreconcileAll_Valid()
        {
            // CAB300.855392
            var target = new CbBankRecViewModel();
            target.InitializeViewModel();
            target.SelectedBankAccount = target.BankAccounts[0];

            var TestMessageBoxService = new TestMessageBoxService();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // create the line with data
            target.AddNewLineCommand.Execute(true);
            target.SelectedStatementLine = target.StatementLinesSource.Last();
            DateTime currentdate = DateTime.Now;
            target.SelectedStatementLine.Code = "1050";     // GST
            target.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            target.SelectedStatementLine.Credit = 987.6551;
            target.SelectedStatementLine.Description = "UnitTest";
            var taxes = target.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var taxCode = taxes.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            target.SelectedStatementLine.TaxGroupID = taxCode.TaxGroupID;
            var gl = target.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            target.SelectedStatementLine.TransactionGLAccountID = gl.AccountID;
            target.SelectedStatementLine.TransactionDate = currentdate;
            target.SelectedStatementLine.TaxMode = TaxModeType.Include;

            // make this line a reconciled line 
            target.SelectedStatementLine.IsReconciled = true;
            // The line is left unposted, matching the reconcile-all case, so the two bulk tests
            // differ only in the starting reconciled flag and the command run.
            target.SelectedStatementLine.IsPosted = false;
            // Any OK/Cancel prompt this command raises would take the OK responder queued earlier;
            // with no queued answer the test service would have nothing to return.
            target.UnreconcileAllCommand.Execute(true); // unclear the bank line
            // A false result confirms the reconciled flag set by hand on the line is cleared by
            // the bulk command rather than kept.
            Assert.AreEqual(false, target.SelectedStatementLine.IsReconciled);
        }
    }
}
