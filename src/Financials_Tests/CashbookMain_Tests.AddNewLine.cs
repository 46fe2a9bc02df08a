/*
 * Tests for the cashbook bank reconciliation view model, covering how statement lines are added
 * and saved. Each test builds a fresh CbBankRecViewModel, initializes it, selects the first bank
 * account, runs AddNewLineCommand and checks that StatementLinesSource grows by one. Answers for
 * prompts are queued on the test dialog and message box services held by
 * InfEditableValidatingViewModelBase, and this must happen before a command runs so that any
 * prompt it raises gets a reply. GetDefaultViewModel builds a view model whose new line is filled
 * in as a credit or debit parent with two child lines, and it saves nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Cinch;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Mellelix.BFProxy;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        /// <summary>
        /// Set up a view model to the basic defaults
        /// Make all "auto responder" decisions work
        /// Simulate user "AddLine" command and fill in the new line with two child lines
        /// </summary>
        /// <param name="isCredit">true:simulate the user to enter a Bank Payment</param>
        /// <param name="creditAmount">credit amount to use</param>
        /// <param name="debitAmount">debit amount to use</param>
        private CbBankRecViewModel GetDefaultViewModel(bool isCredit, double creditAmount, double debitAmount)
        {
            // Builds a view model on the same steps the tests use: InitializeViewModel must run
            // first so that BankAccounts is filled, and indexing [0] fails if there are no
            // accounts.
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];

            ((TestUIVisualizerService)InfEditableValidatingViewModelBase._uiVisualizerService).ShowDialogResultResponders.Enqueue(() => true);
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);
            //Add a new line
            vm.AddNewLineCommand.Execute(true);
            //select it
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            // The credit branch sets a parent credit of 1000 with tax included, and two children
            // with tax excluded: a fixed 500 and creditAmount. For example, a creditAmount of 500
            // makes the children total 1000, the parent's figure, while 300 gives 800. debitAmount
            // is not used in this branch.
            if (isCredit)
            {
                vm.SelectedStatementLine.Code = "1050";
                vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
                vm.SelectedStatementLine.Credit = 1000;
                vm.SelectedStatementLine.Description = "UnitTest";
                // GetTaxGroups(false) is passed false as given, and the first group whose name
                // contains "GST" (a case-sensitive match) is taken.
                List<DOFinTaxGroup> taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
                var taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
                // FirstOrDefault gives null when no group name contains "GST", so this dereference
                // throws unless the test data has such a group.
                vm.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
                // The result of GetGLAccountByCode is used without a null check, so account code
                // 1050 must exist for the client.
                vm.SelectedStatementLine.TransactionGLAccountID = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050").AccountID;
                // DateTime.Now makes the transaction date different on every run, so no assertion
                // should depend on it.
                vm.SelectedStatementLine.TransactionDate = DateTime.Now;
                vm.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;
                vm.SelectedStatementLine.IsReconciled = true;
                vm.SelectedStatementLine.IsPosted = false;

                // The child is created for the parent's bank account and then linked through
                // ParentStatementTranID, which is the ID the new line got from AddNewLineCommand.
                DOFinBankStatementTran child = vm.CurrentClientHelper.ClientFinancial.CreateBankStatementTran(vm.SelectedStatementLine.GLBankAccount);
                child.ParentStatementTranID = vm.SelectedStatementLine.BankStatementTranID;
                child.GLBankAccountID = vm.SelectedStatementLine.GLBankAccountID;
                child.GLBankAccount = vm.SelectedStatementLine.GLBankAccount;
                child.HasChildren = false;
                child.ImageForIsEditable = vm.SelectedStatementLine.ImageForIsEditable;
                child.IsActive = true;
                child.IsDeleted = false;
                child.IsPosted = false;
                child.IsReconciled = true;
                child.TaxGroupID = taxGroup.TaxGroupID;
                // The child copies the parent's GL account, its ID and its code, so both children
                // post to the same account as the parent.
                child.TransactionGLAccount = vm.SelectedStatementLine.TransactionGLAccount;
                child.Code = vm.SelectedStatementLine.Code;
                child.TransactionGLAccountID = vm.SelectedStatementLine.TransactionGLAccountID;
                child.Payee = "Unit Test Child 1";
                child.Description = "Sales Unit Test Apples";
                // The children use exclusive tax while the parent is inclusive, so the same
                // figures are taxed in different ways on the two levels.
                child.TaxMode = TaxModeType.Exclusive;
                child.Credit = 500;
                vm.SelectedStatementLine.Children.Add(child);

                // Despite its name, subChild is a second direct child of the selected line and not
                // a child of the first child: its ParentStatementTranID is the parent's ID.
                DOFinBankStatementTran subChild = vm.CurrentClientHelper.ClientFinancial.CreateBankStatementTran(vm.SelectedStatementLine.GLBankAccount);
                subChild.ParentStatementTranID = vm.SelectedStatementLine.BankStatementTranID;
                subChild.GLBankAccountID = vm.SelectedStatementLine.GLBankAccountID;
                subChild.GLBankAccount = vm.SelectedStatementLine.GLBankAccount;
                subChild.HasChildren = false;
                subChild.ImageForIsEditable = vm.SelectedStatementLine.ImageForIsEditable;
                subChild.IsActive = true;
                subChild.IsDeleted = false;
                subChild.IsPosted = false;
                subChild.IsReconciled = true;
                subChild.TaxGroupID = taxGroup.TaxGroupID;
                subChild.TransactionGLAccount = vm.SelectedStatementLine.TransactionGLAccount;
                subChild.Code = vm.SelectedStatementLine.Code;
                subChild.TransactionGLAccountID = vm.SelectedStatementLine.TransactionGLAccountID;
                subChild.Payee = "Unit Test Child 2";
                subChild.Description = "Sales Unit Test Oranges";
                subChild.TaxMode = TaxModeType.Exclusive;
                // This is the only place creditAmount is used; it lets callers change the split
                // between the two children.
                subChild.Credit = creditAmount;
                vm.SelectedStatementLine.Children.Add(subChild);

            }
            else
            {
                // The debit branch mirrors the credit one, using account code 2020, a parent debit
                // of 1000 and children of 500 and debitAmount. creditAmount is ignored here.
                vm.SelectedStatementLine.Code = "2020";
                vm.SelectedStatementLine.Payee = "Unit Test";
                vm.SelectedStatementLine.Debit = 1000;
                vm.SelectedStatementLine.Description = "UnitTest";
                List<DOFinTaxGroup> taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
                var taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
                vm.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
                // As with code 1050, the account is dereferenced without a null check, so code
                // 2020 must exist.
                DOFinAccountGL account = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("2020");
                vm.SelectedStatementLine.TransactionGLAccountID = account.AccountID;
                vm.SelectedStatementLine.TransactionDate = DateTime.Now;
                vm.SelectedStatementLine.TaxMode = TaxModeType.Inclusive;
                vm.SelectedStatementLine.IsReconciled = true;
                vm.SelectedStatementLine.IsPosted = false;

                DOFinBankStatementTran child = vm.CurrentClientHelper.ClientFinancial.CreateBankStatementTran(vm.SelectedStatementLine.GLBankAccount);
                child.ParentStatementTranID = vm.SelectedStatementLine.BankStatementTranID;
                child.GLBankAccountID = vm.SelectedStatementLine.GLBankAccountID;
                child.GLBankAccount = vm.SelectedStatementLine.GLBankAccount;
                child.HasChildren = false;
                child.ImageForIsEditable = vm.SelectedStatementLine.ImageForIsEditable;
                child.IsActive = true;
                child.IsDeleted = false;
                child.IsPosted = false;
                child.IsReconciled = true;
                child.TaxGroupID = taxGroup.TaxGroupID;
                child.TransactionGLAccount = vm.SelectedStatementLine.TransactionGLAccount;
                child.Code = vm.SelectedStatementLine.Code;
                child.TransactionGLAccountID = vm.SelectedStatementLine.TransactionGLAccountID;
                child.Payee = "Unit Test Child 1";
                child.Description = "Purchases Unit Test Apples";
                child.TaxMode = TaxModeType.Exclusive;
                child.Debit = 500;
                vm.SelectedStatementLine.Children.Add(child);

                DOFinBankStatementTran subChild = vm.CurrentClientHelper.ClientFinancial.CreateBankStatementTran(vm.SelectedStatementLine.GLBankAccount);
                subChild.ParentStatementTranID = vm.SelectedStatementLine.BankStatementTranID;
                subChild.GLBankAccountID = vm.SelectedStatementLine.GLBankAccountID;
                subChild.GLBankAccount = vm.SelectedStatementLine.GLBankAccount;
                subChild.HasChildren = false;
                subChild.ImageForIsEditable = vm.SelectedStatementLine.ImageForIsEditable;
                subChild.IsActive = true;
                subChild.IsDeleted = false;
                subChild.IsPosted = false;
                subChild.IsReconciled = true;
                subChild.TaxGroupID = taxGroup.TaxGroupID;
                subChild.TransactionGLAccount = vm.SelectedStatementLine.TransactionGLAccount;
                subChild.Code = vm.SelectedStatementLine.Code;
                subChild.TransactionGLAccountID = vm.SelectedStatementLine.TransactionGLAccountID;
                subChild.Payee = "Unit Test Child 2";
                subChild.Description = "Purchases Unit Test Oranges";
                subChild.TaxMode = TaxModeType.Exclusive;
                // This is the only place debitAmount is used.
                subChild.Debit = debitAmount;
                vm.SelectedStatementLine.Children.Add(subChild);

            }
            // The returned view model still has the new line selected, with its children added in
            // memory only, because no save command was run.
            return vm;
        }

        
        /// <summary>
        /// Runs before each test and only hands over to TestBase.Initialize, so each test starts
        /// from whatever state the base sets up.
        /// </summary>
        [TestInitialize]
        public override void Initialize()
        {
            base.Initialize();
        }

        #region Public Test Methods

        /// <summary>
        /// Checks that AddNewLineCommand adds exactly one row at once, with no save. Only an
        /// OK/Cancel answer of OK is queued here.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        /// <summary>
        /// Test adding a new line to the statement table in edit mode
        /// </summary>
        public void AddNewStatementLine_Valid_Basic()
        {
            CbBankRecViewModel vmodel = new CbBankRecViewModel();
            vmodel.InitializeViewModel();
            vmodel.SelectedBankAccount = vmodel.BankAccounts[0];
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);
            // The count is taken after the account is selected, so the assertion measures only the
            // effect of the add command.
            int count = vmodel.StatementLinesSource.Count;
            vmodel.AddNewLineCommand.Execute(true);
            int count2 = vmodel.StatementLinesSource.Count;
            Assert.AreEqual(count + 1, count2);
        }

        [TestMethod]
        [TestCategory("Cashbook")]
        /// <summary>
        /// Test adding a new line to the statement table in edit mode
        /// </summary>
        public void AddNewStatementLineSave_Valid_Basic()
        {
            CbBankRecViewModel vmodel = new CbBankRecViewModel();
            vmodel.InitializeViewModel();
            vmodel.SelectedBankAccount = vmodel.BankAccounts[0];
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);
            int count = vmodel.StatementLinesSource.Count;
            // A line is added only when none is selected. If initialization or the account
            // selection already left a line selected, that line is edited instead, and the count
            // then changes only through the save.
            if (vmodel.SelectedStatementLine == null) vmodel.AddNewLineCommand.Execute(true);
            vmodel.SelectedStatementLine.Code = "abc";
            vmodel.SelectedStatementLine.Payee = "Test1";
            vmodel.SelectedStatementLine.Credit = 100;
            vmodel.SelectedStatementLine.Description = "UnitTest";
            // The tax group ID is the fixed value 3, unlike the GST name lookup in
            // GetDefaultViewModel.
            vmodel.SelectedStatementLine.TaxGroupID = 3;
            // As in the helper, the account returned for code 1050 is used without a null check.
            var taccount = vmodel.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            vmodel.SelectedStatementLine.TransactionGLAccountID = taccount.AccountID;
            // The save runs before the second count, so the assertion checks that the saved line
            // is still among the source rows, compared with the count taken before the add.
            vmodel.SaveStatementCommand.Execute(true);
            int count2 = vmodel.StatementLinesSource.Count;
            Assert.AreEqual(count + 1, count2);

        }

        #endregion Public Test Methods

    }
}
