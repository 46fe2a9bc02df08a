/*
 * Tests that drive the cashbook bank-reconciliation view model through one complete statement-line
 * cycle and then read back the tax detail records that cycle produced. Each test builds a fresh
 * CbBankRecViewModel, initializes it, selects the first bank account and queues one OK answer on
 * the shared test message box service. It then adds a line, fills it in, posts the statement, sets
 * both balances to 100 and closes off. The tests differ only in the tax group, found by a name
 * fragment (Custom, Zero or Exempt), and in the tax mode. Each one checks TaxAmount on the first
 * record that GetTaxDetails returns for a date one hour after the transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.ViewModels;
using Cinch;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects;
using Mellelix.CommonUtilities;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests.Financials_Tests
{
    /// <summary>
    /// Summary description for CashbookMain_Tests
    /// </summary>
    public partial class CashbookMain_Tests : TestBase
    {
        #region Tax Type Tests
        /// <summary>
        /// Custom tax group in Exclusive mode on a credit of 100; the test expects the first tax
        /// detail to carry a TaxAmount of 100.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void TaxDetailCustomAddedExclusive_Valid()
        {
            // Create CashbookViewModel
            CbBankRecViewModel cashbook = new CbBankRecViewModel();
            // Runs before BankAccounts is indexed on the next line; if that list is empty, reading
            // [0] throws and the test errors out before any assertion.
            cashbook.InitializeViewModel();

            // The statement lines and the later close-off work against this selected account, so
            // it has to be set before any line is added.
            cashbook.SelectedBankAccount = cashbook.BankAccounts[0];

            // Handle MessageBox accept
            ((Cinch.TestMessageBoxService)Mellelix.ViewModels.InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(
                 new Func<CustomDialogResults>(() =>
                 {
                     // The responder is queued on the static _messageBoxService, so it is shared
                     // by every view model in the run. The cast throws InvalidCastException if
                     // that service is not a Cinch.TestMessageBoxService. It is queued before any
                     // command runs, so an OK/Cancel prompt raised by the commands below gets this
                     // OK answer.
                     return CustomDialogResults.OK;
                 }));

            // Last() on the next line depends on this command appending the new line to
            // StatementLinesSource; Last() throws InvalidOperationException if the source is
            // empty.
            cashbook.AddNewLineCommand.Execute(true);

            cashbook.SelectedStatementLine = cashbook.StatementLinesSource.Last();

            // One captured timestamp is used both as the line's TransactionDate and as the base of
            // the later GetTaxDetails query, so the query date is exactly one hour after the
            // posting date.
            DateTime transDate = DateTime.Now;

            //1050 - ACC NAME = CHEQUE ACCOUNT  SUB TYPE = CHEQUE
            //1060	CHEQUE ACCOUNT - OLD	CHEQUE
            cashbook.SelectedStatementLine.Code = "1050";
            cashbook.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            cashbook.SelectedStatementLine.Credit = 100;
            cashbook.SelectedStatementLine.Description = "UnitTest";
            // FirstOrDefault returns null when no group name contains "Custom" (string.Contains is
            // case-sensitive), and reading TaxGroupID two lines down would then throw
            // NullReferenceException.
            List<DOFinTaxGroup> taxGroups = cashbook.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Custom"));
            cashbook.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            // The GL account is looked up by the same code "1050" that was written to the line's
            // Code, so Code and TransactionGLAccountID point at one account.
            DOFinAccountGL taxGLAccount = cashbook.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            cashbook.SelectedStatementLine.TransactionGLAccountID = taxGLAccount.AccountID;
            cashbook.SelectedStatementLine.TransactionDate = transDate;
            // Exclusive mode, together with the Custom group, is the only combination in this
            // region where the expected TaxAmount is non-zero.
            cashbook.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            // Both flags are set before PostStatementCommand runs, so the line counts as
            // reconciled but not yet posted when the statement is posted.
            cashbook.SelectedStatementLine.IsReconciled = true;
            cashbook.SelectedStatementLine.IsPosted = false;

            cashbook.PostStatementCommand.Execute(true);

            // Both balances are set to 100, the same figure as the line's Credit, before
            // CloseOffCommand executes.
            cashbook.CurrentBalance = 100;
            cashbook.ClosingBalance = 100;

            cashbook.CloseOffCommand.Execute(true);
            // The query date is transDate plus one hour, for example 10:00 becomes 11:00, which
            // places the query moment after the posted line's date.
            List<DOFinTaxDetail> taxDetails = cashbook.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.Add(new TimeSpan(1,0,0)));

            // Assert.Fail throws AssertFailedException, so the test stops here and the return
            // after it is never reached.
            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }

            // This guard makes sure the list has at least one record before taxDetails[0] is read,
            // so an empty result fails with the actual count instead of throwing
            // ArgumentOutOfRangeException.
            if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // Only the first record is checked. If GetTaxDetails returns records from earlier runs
            // in front of this one, the assertion reads those records instead.
            Assert.AreEqual(100, taxDetails[0].TaxAmount);
        }

        /// <summary>
        /// Same cycle as the Custom test, but with the first group whose name contains "Zero" and
        /// with Inclusive mode. It expects a TaxAmount of 0 on a credit of 100.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void TaxDetailZeroRatedAddedInclusive_Valid()
        {
            // Create CashbookViewModel
            CbBankRecViewModel cashbook = new CbBankRecViewModel();
            cashbook.InitializeViewModel();

            cashbook.SelectedBankAccount = cashbook.BankAccounts[0];

            // Handle MessageBox accept
            ((Cinch.TestMessageBoxService)Mellelix.ViewModels.InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(
                 new Func<CustomDialogResults>(() =>
                 {
                     return CustomDialogResults.OK;
                 }));

            cashbook.AddNewLineCommand.Execute(true);

            cashbook.SelectedStatementLine = cashbook.StatementLinesSource.Last();

            DateTime transDate = DateTime.Now;

            //1050 - ACC NAME = CHEQUE ACCOUNT  SUB TYPE = CHEQUE
            //1060	CHEQUE ACCOUNT - OLD	CHEQUE
            cashbook.SelectedStatementLine.Code = "1050";
            cashbook.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            cashbook.SelectedStatementLine.Credit = 100;
            cashbook.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = cashbook.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // This returns null, and the next line throws, when no tax group name contains "Zero".
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Zero"));
            cashbook.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            DOFinAccountGL taxGLAccount = cashbook.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            cashbook.SelectedStatementLine.TransactionGLAccountID = taxGLAccount.AccountID;
            cashbook.SelectedStatementLine.TransactionDate = transDate;
            // Inclusive mode is what separates this test from
            // TaxDetailZeroRatedAddedExclusive_Valid; both expect 0.
            cashbook.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;
            cashbook.SelectedStatementLine.IsReconciled = true;
            cashbook.SelectedStatementLine.IsPosted = false;

            cashbook.PostStatementCommand.Execute(true);

            cashbook.CurrentBalance = 100;
            cashbook.ClosingBalance = 100;

            cashbook.CloseOffCommand.Execute(true);
            List<DOFinTaxDetail> taxDetails = cashbook.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.Add(new TimeSpan(1,0,0)));

            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }

            if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // The expected amount is 0 for the zero-rated group, while the record still has to
            // exist because of the count check above.
            Assert.AreEqual(0, taxDetails[0].TaxAmount);
        }

        /// <summary>
        /// Zero-rated group in Exclusive mode on a credit of 100; the test expects a TaxAmount of 0
        /// on the first tax detail.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void TaxDetailZeroRatedAddedExclusive_Valid()
        {
            // Create CashbookViewModel
            CbBankRecViewModel cashbook = new CbBankRecViewModel();
            cashbook.InitializeViewModel();

            cashbook.SelectedBankAccount = cashbook.BankAccounts[0];

            // Handle MessageBox accept
            ((Cinch.TestMessageBoxService)Mellelix.ViewModels.InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(
                 new Func<CustomDialogResults>(() =>
                 {
                     return CustomDialogResults.OK;
                 }));

            cashbook.AddNewLineCommand.Execute(true);

            cashbook.SelectedStatementLine = cashbook.StatementLinesSource.Last();

            DateTime transDate = DateTime.Now;

            //1050 - ACC NAME = CHEQUE ACCOUNT  SUB TYPE = CHEQUE
            //1060	CHEQUE ACCOUNT - OLD	CHEQUE
            cashbook.SelectedStatementLine.Code = "1050";
            cashbook.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            cashbook.SelectedStatementLine.Credit = 100;
            cashbook.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = cashbook.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // The lookup is the same case-sensitive "Zero" match as in the inclusive zero-rated
            // test, so both tests use the same group.
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Zero"));
            cashbook.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            DOFinAccountGL taxGLAccount = cashbook.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            cashbook.SelectedStatementLine.TransactionGLAccountID = taxGLAccount.AccountID;
            cashbook.SelectedStatementLine.TransactionDate = transDate;
            // Exclusive here, compared with Inclusive in the previous test; the expected result is
            // 0 either way.
            cashbook.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            cashbook.SelectedStatementLine.IsReconciled = true;
            cashbook.SelectedStatementLine.IsPosted = false;

            cashbook.PostStatementCommand.Execute(true);

            cashbook.CurrentBalance = 100;
            cashbook.ClosingBalance = 100;

            cashbook.CloseOffCommand.Execute(true);
            List<DOFinTaxDetail> taxDetails = cashbook.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.Add(new TimeSpan(1,0,0)));

            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }

            if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // This result of 0 contrasts with the 100 that the Custom group gives under the same
            // Exclusive setup.
            Assert.AreEqual(0, taxDetails[0].TaxAmount);
        }

        /// <summary>
        /// Exempt group in Inclusive mode; this test sits in category "Cashbook2" rather than
        /// "Cashbook", so filters by category select it separately.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook2")]
        public void TaxDetailExemptAddedInclusive_Valid()
        {
            // Create CashbookViewModel
            CbBankRecViewModel cashbook = new CbBankRecViewModel();
            cashbook.InitializeViewModel();

            cashbook.SelectedBankAccount = cashbook.BankAccounts[0];

            // Handle MessageBox accept
            ((Cinch.TestMessageBoxService)Mellelix.ViewModels.InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(
                 new Func<CustomDialogResults>(() =>
                 {
                     return CustomDialogResults.OK;
                 }));

            cashbook.AddNewLineCommand.Execute(true);

            cashbook.SelectedStatementLine = cashbook.StatementLinesSource.Last();

            DateTime transDate = DateTime.Now;

            //1050 - ACC NAME = CHEQUE ACCOUNT  SUB TYPE = CHEQUE
            //1060	CHEQUE ACCOUNT - OLD	CHEQUE
            cashbook.SelectedStatementLine.Code = "1050";
            cashbook.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            cashbook.SelectedStatementLine.Credit = 100;
            cashbook.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = cashbook.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // This returns null, and the next line throws, when no tax group name contains
            // "Exempt".
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            cashbook.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            DOFinAccountGL taxGLAccount = cashbook.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            cashbook.SelectedStatementLine.TransactionGLAccountID = taxGLAccount.AccountID;
            cashbook.SelectedStatementLine.TransactionDate = transDate;
            // Inclusive mode with the Exempt group; the test expects a TaxAmount of 0 on a credit
            // of 100.
            cashbook.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;
            cashbook.SelectedStatementLine.IsReconciled = true;
            cashbook.SelectedStatementLine.IsPosted = false;

            cashbook.PostStatementCommand.Execute(true);

            cashbook.CurrentBalance = 100;
            cashbook.ClosingBalance = 100;

            cashbook.CloseOffCommand.Execute(true);
            List<DOFinTaxDetail> taxDetails = cashbook.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.Add(new TimeSpan(1,0,0)));

            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }

            if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // As in the zero-rated tests, a record has to exist, but its TaxAmount is expected to
            // be 0.
            Assert.AreEqual(0, taxDetails[0].TaxAmount);
        }

        /// <summary>
        /// Exempt group in Exclusive mode, in category "Cashbook2"; the test expects a TaxAmount of
        /// 0 on a credit of 100.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook2")]
        public void TaxDetailExemptAddedExclusive_Valid()
        {
            // Create CashbookViewModel
            CbBankRecViewModel cashbook = new CbBankRecViewModel();
            cashbook.InitializeViewModel();

            cashbook.SelectedBankAccount = cashbook.BankAccounts[0];

            // Handle MessageBox accept
            ((Cinch.TestMessageBoxService)Mellelix.ViewModels.InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(
                 new Func<CustomDialogResults>(() =>
                 {
                     return CustomDialogResults.OK;
                 }));

            cashbook.AddNewLineCommand.Execute(true);

            cashbook.SelectedStatementLine = cashbook.StatementLinesSource.Last();

            DateTime transDate = DateTime.Now;

            //1050 - ACC NAME = CHEQUE ACCOUNT  SUB TYPE = CHEQUE
            //1060	CHEQUE ACCOUNT - OLD	CHEQUE
            cashbook.SelectedStatementLine.Code = "1050";
            cashbook.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            cashbook.SelectedStatementLine.Credit = 100;
            cashbook.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = cashbook.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // The test uses the same "Exempt" match as the inclusive exempt test, so the two
            // differ only in TaxMode.
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            cashbook.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            DOFinAccountGL taxGLAccount = cashbook.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            cashbook.SelectedStatementLine.TransactionGLAccountID = taxGLAccount.AccountID;
            cashbook.SelectedStatementLine.TransactionDate = transDate;
            // Exclusive mode here, where the previous test used Inclusive; the expected TaxAmount
            // stays 0.
            cashbook.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            cashbook.SelectedStatementLine.IsReconciled = true;
            cashbook.SelectedStatementLine.IsPosted = false;

            cashbook.PostStatementCommand.Execute(true);

            cashbook.CurrentBalance = 100;
            cashbook.ClosingBalance = 100;

            // Close-off runs after posting and after both balances have been set to 100, matching
            // the order used in every test in this region.
            cashbook.CloseOffCommand.Execute(true);
            List<DOFinTaxDetail> taxDetails = cashbook.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.Add(new TimeSpan(1,0,0)));

            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }

            if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // The TaxAmount of the first returned record is compared with 0.
            Assert.AreEqual(0, taxDetails[0].TaxAmount);
        }
        #endregion

    }
}
