using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Cinch;
using Mellelix.ViewModels;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.CommonUtilities;
using Mellelix.Tests.Bases;


namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        #region Tests

        [TestMethod]
        [TestCategory("Cashbook")]
        public void ReverseBankTransaction_Valid()
        {
            // Initialization
            CbBankRecReceiptViewModel vm = new CbBankRecReceiptViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];

            // Handle error messages
            ((TestUIVisualizerService)InfEditableValidatingViewModelBase._uiVisualizerService).ShowDialogResultResponders.Enqueue(delegate { return true; });

            // Handle 'Attempting to update a transaction that resulted in an offset. Continue anyway?' message
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(delegate { return CustomDialogResults.No; }); 

            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            DateTime valueDate = DateTime.Now;

            // Enter transactions details
            vm.SelectedStatementLine.Code = "1050";
            vm.SelectedStatementLine.Payee = "Direct to bank transaction";
            vm.SelectedStatementLine.Credit = 100.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            vm.SelectedStatementLine.Source = "** Direct to Bank **"; // Set for Direct to Bank
            List<DOFinTaxGroup> tgList = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups();
            // FirstOrDefault returns null when no tax group name contains "GST", and the next line
            // would then throw.
            DOFinTaxGroup tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            vm.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;
            DOFinAccountGL glAccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            vm.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            vm.SelectedStatementLine.TransactionDate = valueDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            vm.SelectedStatementLine.IsReconciled = false; // Must initialize this to be false els will attempt to delete when saved 
            // Must initialize this to be false else it will attempt to Update as if it was an existing transaction
            vm.SelectedStatementLine.IsPosted = false;
            
            // The closing balance is worked out from the account's opening bank rec balance before
            // posting, and the total is then set to match the single 100.00 line.
            vm.CalculateStatementClosingBalance(vm.SelectedBankAccount.BankAccount.OpeningBankRecBal);
            vm.TotalAmount = 100;
            // SingleOrDefault throws if more than one banking method has this description, and
            // returns null if none does.
            vm.SelectedBankingMethod = vm.BankingMethods.SingleOrDefault(x => x.Description == "** Direct to Bank **");
            vm.PostStatementCommand.Execute(true); // Post the statement

            // Reverse the transaction made via Direct To Bank
            CbReverseBankTranViewModel reversal = new CbReverseBankTranViewModel();
            // The reversal view model is matched to the same bank account by AccountID, because it
            // keeps its own list of bank accounts.
            reversal.SelectedBankAccount = reversal.BankAccounts.FirstOrDefault(x => x.AccountID == vm.SelectedBankAccount.AccountID);
            reversal.GetStatementLines();
            // The line just posted is expected to be the last one in the reversal's statement
            // lines.
            reversal.SelectedStatementLine = reversal.StatementLinesSource.LastOrDefault();
            reversal.ReverseCommand.Execute(true);

            // Get all transactions that were created to check the reversal was ok.
            List<DOFinJournal> glJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                glAccount.AccountID, valueDate.AddDays(-1), valueDate.AddDays(1), true);
            List<DOFinJournal> bankJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                vm.SelectedBankAccount.AccountID, valueDate.AddDays(-1), valueDate.AddDays(1), true);
            List<DOFinJournal> taxJournals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                459, valueDate.AddDays(-1), valueDate.AddDays(1), true);
            // Tax details are fetched up to a day past valueDate so that the entries just written
            // fall inside the range.
            List<DOFinTaxDetail> taxDetails = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(valueDate.AddDays(1));
            // Without at least one bank journal there is no audit number to filter on, so the test
            // stops here.
            Assert.AreNotEqual(0, bankJournals.Count, "No Bank Journals were created");
            DOFinJournal bankJournal = bankJournals.LastOrDefault();
            // The last bank journal in the window is taken to be the reversal, and its audit
            // number is the key used to filter every other list below.
            int auditNum = bankJournal.AuditNum;

            // Only journals sharing the bank journal's audit number belong to the reversal just
            // posted; everything else from the one-day window either side of valueDate is dropped.
            for (int i = glJournals.Count() - 1; i >= 0; i--)
            {
                DOFinJournal journal = glJournals[i];
                if (journal.AuditNum != auditNum)
                {
                    glJournals.Remove(journal);
                }
            }

            for (int i = taxJournals.Count() - 1; i >= 0; i--)
            {
                DOFinJournal journal = taxJournals[i];
                if (journal.AuditNum != auditNum)
                {
                    taxJournals.Remove(journal);
                }
            }

            for (int i = taxDetails.Count() - 1; i >= 0; i--)
            {
                DOFinTaxDetail journal = taxDetails[i];
                if (journal.AuditNum != auditNum)
                {
                    taxDetails.Remove(journal);
                }
            }

            for (int i = bankJournals.Count() - 1; i >= 0; i-- )
            {
                DOFinJournal journal = bankJournals[i];
                if (journal.AuditNum != auditNum)
                {
                    bankJournals.Remove(journal);
                }
            }   

            // Gst Credit b/s
            Assert.AreEqual(86.96, glJournals[0].Credit);
            // Gst Credit P/L
            Assert.AreEqual(13.04, taxJournals[0].Credit);
            // Bank Debit
            Assert.AreEqual(100.00, bankJournals[0].Debit);
            // Tax detail
            Assert.AreEqual(13.04, taxDetails[0].TaxAmount);
        }

        /// <summary>
        /// Test to make sure that the tax details record gets recorded.
        /// </summary>
        [TestCategory("Cashbook")]
        [TestMethod]
        public void TaxDetailAddedWhenBankRecSaved_Valid()
        {
            // Initialization
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];

            // Handle 'Statement needs to be balanced...' warning message
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(delegate { return CustomDialogResults.OK; }); 

            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            DateTime valueDate = DateTime.Now;

            // Enter transactions details
            vm.SelectedStatementLine.Code = "1050";
            vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            vm.SelectedStatementLine.Credit = 100.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> tgList = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups();
            DOFinTaxGroup tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            vm.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;
            DOFinAccountGL glAccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            vm.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            vm.SelectedStatementLine.TransactionDate = valueDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            vm.SelectedStatementLine.IsReconciled = true; // Must initialize this to be true else it won't get reconciled
            // Must initialize this to be false else it will attempt to Update as if it was an existing transaction
            vm.SelectedStatementLine.IsPosted = false; 

            vm.PostStatementCommand.Execute(true); // Post the statement
            // The current and closing balances are both set to the line's 100.00 so that the
            // statement balances when it is closed off.
            vm.CurrentBalance = 100.00;
            vm.ClosingBalance = 100.00;
            vm.CloseOffCommand.Execute(true); // Mark as finished, saving the changes

            // The query runs to one hour past valueDate so that the detail written during this run
            // is included.
            List<DOFinTaxDetail> taxDetails = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(valueDate.Add(new TimeSpan(1,0,0)));

            bool res = true;
            if (taxDetails == null)
            {
                res = false;
                Assert.Fail("No tax details.");
            }
            else if (taxDetails.Count < 1)
            {
                res = false;
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
            }
            else if (taxDetails[0].TaxAmount != 13.04)
            {
                res = false;
            }

            Assert.AreEqual(true, res);
        }

        /// <summary>
        /// Tests the tax detail is saved when reconciling a bank rec.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void TaxDetailOnlyOne_Valid()
        {
            DateTime valueDate = DateTime.Now;
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];

            // The count is taken before anything is added, so the test checks for exactly one new
            // tax detail however many already exist.
            int count = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(valueDate.Add(new TimeSpan(1, 0, 0))).Count;

            ((TestUIVisualizerService)InfEditableValidatingViewModelBase._uiVisualizerService).ShowDialogResultResponders.Enqueue(delegate { return true; });

            // Handle 'Attempting to update a transaction that resulted in an offset. Continue anyway?' message
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(delegate { return CustomDialogResults.No; }); 

            // Here the line is closed off without being posted first, so only a single save path
            // can write a tax detail.
            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();

            // Enter transactions details
            vm.SelectedStatementLine.Code = "1050";
            vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            vm.SelectedStatementLine.Credit = 100.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> tgList = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups();
            DOFinTaxGroup tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("GST"));
            vm.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;
            DOFinAccountGL glAccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            vm.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            vm.SelectedStatementLine.TransactionDate = valueDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            vm.SelectedStatementLine.IsReconciled = true; // Must initialize this to be true else it won't get reconciled
            // Must initialize this to be false else it will attempt to Update as if it was an existing transaction
            vm.SelectedStatementLine.IsPosted = false;
            vm.CurrentBalance = 100;
            vm.ClosingBalance = 100;
            vm.CloseOffCommand.Execute(true); // Mark as finished, saving the changes

            // Check the tax detail amount is correct
            List<DOFinTaxDetail> taxDetails = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(valueDate.Add(new TimeSpan(1,0,0)));
            // A count of more than count + 1 would mean the tax detail was written twice, for
            // example once on posting and again on close-off.
            Assert.AreEqual(count + 1, taxDetails.Count);
        }

        /// <summary>
        /// Tests the tax detail amount recorded for a statement line using a customs tax group.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void TaxDetailCustomAddedInclusive_Valid()
        {
            // Initialization
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];

            // Handle 'Statement needs to be balanced...' warning message
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(delegate { return CustomDialogResults.OK; }); 

            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            DateTime valueDate = DateTime.Now;

            // Enter transactions details
            vm.SelectedStatementLine.Code = "1050";
            vm.SelectedStatementLine.Payee = "Unit Test Tax Incl";
            vm.SelectedStatementLine.Credit = 100.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> tgList = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups();
            // FirstOrDefault returns null when no tax group name contains "Custom".
            DOFinTaxGroup tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("Custom"));
            vm.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;
            DOFinAccountGL glAccount = vm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");
            vm.SelectedStatementLine.TransactionGLAccountID = glAccount.AccountID;
            vm.SelectedStatementLine.TransactionDate = valueDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            vm.SelectedStatementLine.IsReconciled = true; // Must initialize this to be true else it won't get reconciled
            // Must initialize this to be false else it will attempt to Update as if it was an existing transaction
            vm.SelectedStatementLine.IsPosted = false;

            vm.PostStatementCommand.Execute(true); // Post the statement
            vm.CurrentBalance = 100.00;
            vm.ClosingBalance = 100.00;
            vm.CloseOffCommand.Execute(true); // Mark as finished, saving the changes

            List<DOFinTaxDetail> taxDetails = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(valueDate.Add(new TimeSpan(1,0,0)));

            // Both branches call Assert.Fail, which throws, so the return statements are never
            // reached.
            if (taxDetails == null)
            {
                Assert.Fail("No tax details.");
                return;
            }
            else if (taxDetails.Count < 1)
            {
                Assert.Fail(string.Format("Tax details less than 1. Actual: {0}", taxDetails.Count));
                return;
            }

            // With the custom tax group, the whole 100.00 credit is expected to be recorded as the
            // tax amount.
            Assert.AreEqual(100.00, taxDetails[0].TaxAmount);
        }

        #endregion
    }
}
