/*
 * Unit tests that drive CbBankRecViewModel through bank-statement line entry: attaching child
 * transactions, split-amount validation and closing off a reconciled line. Every test uses the
 * same arrangement. It initializes the view model, selects the first bank account and queues
 * scripted dialog answers on the static test services. It then adds a line and fills it with code
 * 1050, the first tax group whose name contains "GST", and TaxAdd mode. The dialog services are
 * static fields on InfEditableValidatingViewModelBase, so the answers each test queues sit in
 * state that every test shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.ViewModels;
using Mellelix.Tests.Bases;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Cinch;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects;
using Mellelix.CommonUtilities;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {

        /// <summary>
        /// Checks that a statement line reports HasChildren once a child transaction sits in its
        /// Children list. The test never sets HasChildren on the parent itself.
        /// </summary>
        [TestCategory("Cashbook")]
        [TestMethod]
        public void HasChildren_Valid()
        {
            //Arrange
            CbBankRecViewModel testVM = new CbBankRecViewModel();
            testVM.InitializeViewModel();
            // Indexing element 0 throws if the test data holds no bank accounts, so at least one
            // must exist.
            testVM.SelectedBankAccount = testVM.BankAccounts[0];

            // The next statement queues an OK answer for the next OK/Cancel prompt. The "as" cast
            // gives null, and the call then throws, unless the static service has already been set
            // to a TestMessageBoxService.
            TestMessageBoxService testBoxService1 = new TestMessageBoxService();               //Create our Test MessageBox Service
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            //Act
            testVM.AddNewLineCommand.Execute(true);
            // Takes the last entry as the line that AddNewLineCommand just created.
            testVM.SelectedStatementLine = testVM.StatementLinesSource.Last();
            DateTime today = DateTime.Now;           //Set necessary variables
            testVM.SelectedStatementLine.Code = "1050";
            testVM.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            // Four decimal places, so the test runs with a credit that is not rounded to cents.
            testVM.SelectedStatementLine.Credit = 987.6551;
            testVM.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = testVM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);      //Look up the GST tax group and account
            // FirstOrDefault returns null when no tax group name contains "GST" (case-sensitive),
            // and the next line would then throw.
            DOFinTaxGroup gstTax = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            testVM.SelectedStatementLine.TaxGroupID = gstTax.TaxGroupID;
            // Looks up the GL account whose code matches the line's Code value of "1050".
            DOFinAccountGL glAccount = testVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            testVM.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            testVM.SelectedStatementLine.TransactionDate = today;
            testVM.SelectedStatementLine.TaxMode = TaxModeType.TaxAdd;
            testVM.SelectedStatementLine.IsReconciled = false;
            testVM.SelectedStatementLine.IsPosted = false;

            // A further line is added only while the selected line is still the last one.
            // SelectedStatementLine is read again after this point, so the children go onto
            // whatever line is selected after that command.
            if (testVM.SelectedStatementLine == testVM.StatementLinesSource.Last())
            { testVM.AddNewLineCommand.Execute(true); }
            // Assigning a new list drops any children the line already held.
            testVM.SelectedStatementLine.Children = new List<DOFinBankStatementTran>();
            // The child is created for the parent's bank account, and the lines below copy the
            // parent's account and flags onto it.
            DOFinBankStatementTran newChild = testVM.CurrentClientHelper.ClientFinancial.CreateBankStatementTran(testVM.SelectedStatementLine.GLBankAccount);
            // ParentStatementTranID links the child back to its parent row.
            newChild.ParentStatementTranID = testVM.SelectedStatementLine.BankStatementTranID;
            newChild.GLBankAccountID = testVM.SelectedStatementLine.GLBankAccountID;
            newChild.GLBankAccount = testVM.SelectedStatementLine.GLBankAccount;
            // The child is marked as having no children of its own, so the tree stays one level
            // deep.
            newChild.HasChildren = false;
            newChild.ImageForIsEditable = testVM.SelectedStatementLine.ImageForIsEditable;
            newChild.IsActive = true;
            newChild.IsDeleted = false;
            newChild.IsPosted = false;
            newChild.IsReconciled = false;
            testVM.SelectedStatementLine.Children.Add(newChild);
            //Assert

            Assert.AreEqual(true, testVM.SelectedStatementLine.HasChildren);

        }

        /// <summary>
        /// Checks that SplitVM rejects a negative split amount.
        /// </summary>
        [TestCategory("Cashbook")]
        [TestMethod]
        public void IsSplitGTZero_Invalid()
        {
            //Arrange
            CbBankRecViewModel testVM = new CbBankRecViewModel();
            testVM.InitializeViewModel();
            // Needs at least one bank account, as in the other tests.
            testVM.SelectedBankAccount = testVM.BankAccounts[0];

            TestMessageBoxService testBoxService1 = new TestMessageBoxService();               //Create our Test MessageBox Service
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            //Act
            testVM.AddNewLineCommand.Execute(true);
            testVM.SelectedStatementLine = testVM.StatementLinesSource.Last();
            DateTime today = DateTime.Now;           //Set necessary variables
            testVM.SelectedStatementLine.Code = "1050";
            testVM.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            testVM.SelectedStatementLine.Credit = 987.6551;
            testVM.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = testVM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);      //Look up the GST tax group and account
            DOFinTaxGroup gstTax = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            testVM.SelectedStatementLine.TaxGroupID = gstTax.TaxGroupID;
            DOFinAccountGL glAccount = testVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            testVM.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            testVM.SelectedStatementLine.TransactionDate = today;
            testVM.SelectedStatementLine.TaxMode = TaxModeType.TaxAdd;
            testVM.SelectedStatementLine.IsReconciled = false;
            testVM.SelectedStatementLine.IsPosted = false;

            testVM.SplitVM.PayeeReference = "Test";
            // -10 is below zero, which the test expects to make SplitVM invalid even though
            // PayeeReference is filled in.
            testVM.SplitVM.SplitAmount.DataValue = -10;

            //Assert

            Assert.AreEqual(false, testVM.SplitVM.IsValid);

        }

        /// <summary>
        /// Checks that SplitVM rejects a split amount larger than the line it splits.
        /// </summary>
        [TestCategory("Cashbook")]
        [TestMethod]
        public void IsSplitTooMuch_Invalid()
        {
            //Arrange
            CbBankRecViewModel testVM = new CbBankRecViewModel();
            testVM.InitializeViewModel();
            testVM.SelectedBankAccount = testVM.BankAccounts[0];

            TestMessageBoxService testBoxService1 = new TestMessageBoxService();               //Create our Test MessageBox Service
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            //Act
            testVM.AddNewLineCommand.Execute(true);
            testVM.SelectedStatementLine = testVM.StatementLinesSource.Last();
            DateTime today = DateTime.Now;           //Set necessary variables
            testVM.SelectedStatementLine.Code = "1050";
            testVM.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            testVM.SelectedStatementLine.Credit = 987.6551;
            testVM.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = testVM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);      //Look up the GST tax group and account
            DOFinTaxGroup gstTax = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            testVM.SelectedStatementLine.TaxGroupID = gstTax.TaxGroupID;
            DOFinAccountGL glAccount = testVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            testVM.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            testVM.SelectedStatementLine.TransactionDate = today;
            testVM.SelectedStatementLine.TaxMode = TaxModeType.TaxAdd;
            testVM.SelectedStatementLine.IsReconciled = false;
            testVM.SelectedStatementLine.IsPosted = false;

            testVM.SplitVM.PayeeReference = "Test";
            // 999999 is far above the line's 987.6551 credit, so the split cannot fit inside the
            // amount.
            testVM.SplitVM.SplitAmount.DataValue = 999999;

            //Assert

            Assert.AreEqual(false, testVM.SplitVM.IsValid);

        }


        /// <summary>
        /// Checks that closing off a reconciled line produces a non-zero audit number.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void CloseOffGST_Valid()
        {
            //Arrange
            CbBankRecViewModel testVM = new CbBankRecViewModel();
            testVM.InitializeViewModel();
            // The next two statements queue a true result for a dialog and a No answer for a
            // Yes/No prompt. These answers are consumed if CloseOffCommand raises those prompts.
            testVM.SelectedBankAccount = testVM.BankAccounts[0];
            (InfEditableValidatingViewModelBase._uiVisualizerService as TestUIVisualizerService).ShowDialogResultResponders.Enqueue(() => true);
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);
            //Act
            testVM.AddNewLineCommand.Execute(true);
            testVM.SelectedStatementLine = testVM.StatementLinesSource.Last();
            DateTime today = DateTime.Now;           //Set necessary variables
            testVM.SelectedStatementLine.Code = "1050";
            testVM.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            // A whole 100 credit, so it equals the balances set below.
            testVM.SelectedStatementLine.Credit = 100;
            testVM.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = testVM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);      //Look up the GST tax group and account
            DOFinTaxGroup gstTax = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            testVM.SelectedStatementLine.TaxGroupID = gstTax.TaxGroupID;
            DOFinAccountGL glAccount = testVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            testVM.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            testVM.SelectedStatementLine.TransactionDate = today;
            testVM.SelectedStatementLine.TaxMode = TaxModeType.TaxAdd;
            // Unlike the other tests, the line is marked reconciled, so close-off has a reconciled
            // line to act on.
            testVM.SelectedStatementLine.IsReconciled = true;
            testVM.SelectedStatementLine.IsPosted = false;
            testVM.SelectedStatementLine.Source = "** Direct to Bank **";
            // Current and closing balances are both 100, equal to the line's credit, so the
            // statement is presented as balanced.
            testVM.CurrentBalance = 100;
            testVM.ClosingBalance = 100;
            // The assertion reads ClosedAuditNum, which starts at 0, after this command runs. Any
            // non-zero value counts as a successful close-off.
            testVM.CloseOffCommand.Execute(true);



            //Assert

            Assert.AreEqual(true, testVM.ClosedAuditNum != 0);
        }


    }

}
