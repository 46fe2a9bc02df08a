/*
 * Tests funds transfers between the first two bank accounts of the cashbook bank reconciliation
 * view model. Each test builds and initializes a fresh view model, selects the first bank account,
 * queues canned dialog answers on the static test services of InfEditableValidatingViewModelBase,
 * and adds one statement line coded to the second bank account. The debit test closes off and
 * checks both bank statements and journals. The three invalid tests give the line a non-exempt tax
 * group, save it, and expect the stored line to carry the exempt group instead. All four rely on
 * at least two bank accounts and on tax groups whose names contain the searched words.
 */
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Financials_Tests {
    public partial class CashbookMain_Tests :TestBase {
        /// <summary>
        /// Funds Transfer with tax group set to "Exempt" for the bank account
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void FundsTransferDebit_Valid() {
            // Each test uses its own view model, but the dialog responder queues are static and
            // shared between tests.
            var vm = new CbBankRecViewModel();

            // InitializeViewModel must run before BankAccounts is read, and the test indexes both
            // [0] and [1].
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[ 0 ];

            //for the close off, say yes to funds transfer
            ( InfEditableValidatingViewModelBase._uiVisualizerService as TestUIVisualizerService ).ShowDialogResultResponders.Enqueue( () => true );
            //for the close off, answer no to the confirmation
            ( InfEditableValidatingViewModelBase._messageBoxService as Cinch.TestMessageBoxService ).ShowYesNoResponders.Enqueue( () => Cinch.CustomDialogResults.No );

            // The test assumes the new line is appended, so Last() selects it for editing.
            vm.AddNewLineCommand.Execute( true );
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();

            // The time is captured once so the transaction date and the query window use the same
            // value; at noon the window runs from noon the day before to noon the day after.
            var dtFunds = System.DateTime.Now;

            // Coding the line with the second bank account's code, and setting its GL account ID
            // below, is what makes this line a transfer between the two accounts.
            vm.SelectedStatementLine.Code = vm.BankAccounts[ 1 ].AccountCode;
            vm.SelectedStatementLine.Payee = "Unit Test Funds Transfer";
            // A 1000.00 debit on account 0 is expected to appear as a 1000.00 credit on account
            // 1's current statement, a credit in account 0's journal and a debit in account 1's
            // journal.
            vm.SelectedStatementLine.Debit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            var taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // FirstOrDefault returns null when no group name contains "Exempt", and the next line
            // would then throw a NullReferenceException instead of failing an assertion.
            var exemptTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            vm.SelectedStatementLine.TaxGroupID = exemptTaxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionGLAccountID = vm.BankAccounts[ 1 ].AccountID;
            vm.SelectedStatementLine.TransactionDate = dtFunds;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            // Unlike the three invalid tests, this line is marked reconciled, and the test then
            // closes off rather than just saving.
            vm.SelectedStatementLine.IsReconciled = true;
            vm.SelectedStatementLine.IsPosted = false;

            //close off
            vm.CloseOffCommand.Execute( true );

            // These queries read the stored data back after the close-off, not the view model's
            // in-memory lines.
            var bankStatementsOne = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent( vm.BankAccounts[ 0 ] );
            var bankStatementsTwo = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent( vm.BankAccounts[ 1 ] );
            var journalsOne = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.BankAccounts[ 0 ].AccountID,dtFunds.AddDays( -1 ),dtFunds.AddDays( 1 ),true);
            var journalsTwo = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.BankAccounts[ 1 ].AccountID,dtFunds.AddDays( -1 ),dtFunds.AddDays( 1 ),true);
            // Account ID 459 is fixed; with an exempt line the test expects no transactions on it
            // inside the two-day window.
            var taxJournal = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(459, dtFunds.AddDays(-1), dtFunds.AddDays(1), true);

            // An empty current statement on account 0 means every line there was closed off.
            if ( bankStatementsOne.Count != 0 ) {
                Assert.Fail( "Bank statement transactions were not closed off." );
            }
            // Indexing [0] throws if account 1 has no current lines, so that case errors rather
            // than failing with this message.
            if ( bankStatementsTwo[ 0 ].Credit != 1000.00 ) {
                Assert.Fail( string.Format( "Bank Statement Line 2 Credit: {0}  Expected 1000.00" ,bankStatementsTwo[ 0 ].Credit ) );
            }
            if ( journalsOne[ 0 ].Credit != 1000.00 ) {
                Assert.Fail( string.Format( "Bank Journal: {0}  Expected 1000.00" ,journalsOne[ 0 ].Credit ) );
            }
            if ( journalsTwo[ 0 ].Debit != 1000.00 ) {
                Assert.Fail( string.Format( "Bank Journal Two: {0}  Expected 1000.00" ,journalsTwo[ 0 ].Debit ) );
            }
            // Any transaction on account 459 in the window fails the test, including ones left
            // from earlier runs.
            if ( taxJournal.Count > 0 ) {
                Assert.Fail( string.Format( "Tax Journal Count: {0}  Expected 0" ,taxJournal.Count ) );
            }
            // Reaching this line means every check above passed.
            Assert.IsTrue( true );
        }
        /// <summary>
        /// funds transfer two bank accounts, setting the mode to GST
        /// </summary>
        [TestMethod(),TestCategory( "Cashbook" )]
        public void FundsTransferTaxGST_Invalid() {
            var vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[ 0 ];

            //say yes to messageboxes that pop up
            ( InfEditableValidatingViewModelBase._messageBoxService as Cinch.TestMessageBoxService ).ShowOkCancelResponders.Enqueue( () => Cinch.CustomDialogResults.OK );

            vm.AddNewLineCommand.Execute( true );
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();

            var dtFunds = System.DateTime.Now;

            vm.SelectedStatementLine.Code = vm.BankAccounts[ 1 ].AccountCode;
            vm.SelectedStatementLine.Payee = "Unit Test Funds Transfer";
            // These tests use a credit, whereas the close-off test uses a debit.
            vm.SelectedStatementLine.Credit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            var taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var exemptTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            var gstTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            // A GST group is assigned on purpose; the assertion below expects the save to replace
            // it with the exempt group.
            vm.SelectedStatementLine.TaxGroupID = gstTaxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionGLAccountID = vm.BankAccounts[ 1 ].AccountID;
            vm.SelectedStatementLine.TransactionDate = dtFunds;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            // The line stays unreconciled and unposted, and the test only saves it.
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;

            // Saving persists the line so it can be read back through ClientFinancial.
            vm.SaveStatementCommand.Execute( true );

            //check it's still reset to exempt,because it's masterfile not releated to gst
            var bankStatementsOne = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent( vm.SelectedBankAccount );
            // The test assumes the first current line is the one just saved; other current lines
            // on account 0 could come first in the results.
            Assert.AreEqual( exemptTaxGroup.TaxGroupID, bankStatementsOne[ 0 ].TaxGroupID );
        }

        /// <summary>
        /// funds transfer two bank accounts, setting the mode to Customer
        /// </summary>
        [TestMethod(),TestCategory( "Cashbook" )]
        public void FundsTransferTaxCustom_Invalid() {
            // Same steps as the GST test, with a group whose name contains "Custom".
            var vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[ 0 ];

            //say yes to messageboxes that pop up
            ( InfEditableValidatingViewModelBase._messageBoxService as Cinch.TestMessageBoxService ).ShowOkCancelResponders.Enqueue( () => Cinch.CustomDialogResults.OK );

            vm.AddNewLineCommand.Execute( true );
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();

            var dtFunds = System.DateTime.Now;

            vm.SelectedStatementLine.Code = vm.BankAccounts[ 1 ].AccountCode;
            vm.SelectedStatementLine.Payee = "Unit Test Funds Transfer";
            vm.SelectedStatementLine.Credit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            var taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var exemptTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            // A null result here, when no group name matches "Custom", makes the next line throw.
            var customTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Custom"));
            vm.SelectedStatementLine.TaxGroupID = customTaxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionGLAccountID = vm.BankAccounts[ 1 ].AccountID;
            vm.SelectedStatementLine.TransactionDate = dtFunds;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;

            vm.SaveStatementCommand.Execute( true );

            //check it's still reset to exempt,because it's masterfile not releated to custom
            var bankStatementsOne = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent( vm.SelectedBankAccount );
            // Passes only if the custom group was replaced by the exempt group ID on the saved
            // line.
            Assert.AreEqual( exemptTaxGroup.TaxGroupID, bankStatementsOne[ 0 ].TaxGroupID );
        }
        /// <summary>
        /// funds transfer two bank accounts, setting the mode to Zero Rated
        /// </summary>
        [TestMethod(),TestCategory( "Cashbook" )]
        public void FundsTransferTaxZeroRated_Invalid() {
            // Same steps again, with a group whose name contains "Zero".
            var vm = new CbBankRecViewModel();

            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[ 0 ];

            //say yes to messageboxes that pop up
            ( InfEditableValidatingViewModelBase._messageBoxService as Cinch.TestMessageBoxService ).ShowOkCancelResponders.Enqueue( () => Cinch.CustomDialogResults.OK );

            vm.AddNewLineCommand.Execute( true );
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();

            var dtFunds = System.DateTime.Now;

            vm.SelectedStatementLine.Code = vm.BankAccounts[ 1 ].AccountCode;
            vm.SelectedStatementLine.Payee = "Unit Test Funds Transfer";
            vm.SelectedStatementLine.Credit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            var taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            var exemptTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            // Contains is case-sensitive, so a group named with lowercase "zero" would not match.
            var zeroRatedTaxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Zero"));
            vm.SelectedStatementLine.TaxGroupID = zeroRatedTaxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionGLAccountID = vm.BankAccounts[ 1 ].AccountID;
            vm.SelectedStatementLine.TransactionDate = dtFunds;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;

            vm.SaveStatementCommand.Execute( true );

            //check it's still reset to exempt,because it's masterfile not zero rated
            var bankStatementsOne = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent( vm.SelectedBankAccount );
            // The exempt group ID is expected on the saved line in place of the zero-rated one.
            Assert.AreEqual( exemptTaxGroup.TaxGroupID, bankStatementsOne[ 0 ].TaxGroupID );
        }
    }
}
