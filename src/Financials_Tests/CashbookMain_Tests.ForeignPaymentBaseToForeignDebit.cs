/*
 * Tests that posting a cashbook bank statement line in multi-currency setups produces the expected
 * statement rows, journals, forex adjustment entries and tax detail rows. The first test builds
 * its own fixtures: a 1960 gain/loss account, the multi-currency setting, an AUD currency and a
 * 9173 AUD bank account. Each fixture is created only when a lookup doesn't find it, so repeated
 * runs against the same database reuse earlier rows. It then posts a 1000 debit line at a
 * user-entered rate and reads the results back through the financial client. The second test hands
 * setup and posting to a helper, which returns the transaction date and a second account through
 * out parameters, then checks the same kinds of values. Every check compares doubles exactly and
 * calls Assert.Fail with a message on the first mismatch.
 */
using System;
using System.Linq;
using Mellelix.ViewModels;
using Mellelix.BFProxy;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Cinch;
using Mellelix.CommonUtilities;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        #region Cashbook Bank Lodgement

        //Foreign Currency 
        [TestMethod, TestCategory("Cashbook")]
        public void ForeignCurrencyCashbookPaymentPostStatementLineDebit_Valid()
        {
            // Both the message box stub and the client helpers are reached through this view
            // model, so it is created and initialised before any setup runs.
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            //Setup Realised Gain/Loss Account
            var accounts = vm.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            // This list is read once here and reused below for the 9173 and 1050 lookups. An
            // account saved later in this run is not in it.
            var newGLAccount = accounts.SingleOrDefault(x => x.AccountCode == "1960");

            if (newGLAccount == null)
            {
                // Created only when no 1960 account exists. The AUD currency set up below takes
                // this account as its realised gain/loss account.
                newGLAccount = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                newGLAccount.AccountCode = "1960";
                newGLAccount.Name = "Realised Gain/Loss";
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(newGLAccount);
            }

            //Enable Foreign Currency If Required
            vm.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            // Multi-currency is switched on and saved on every run, whatever the stored setting
            // was.
            vm.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(vm.CurrentApplicationSettingContext);

            //Setup Foreign currency if Required
            AddEditCurrencyViewModel cvm = new AddEditCurrencyViewModel();
            cvm.IsTestMode = true;
            // The saved currency list is checked first. When AUD is not there yet, the currency
            // view model's own list supplies the record to configure and save.
            var audCurrency = vm.CurrentClientHelper.ClientFinancial.GetCurrencies(true).SingleOrDefault(x => x.ShortCode == "AUD");

            if (audCurrency == null)
            {
                audCurrency = cvm.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                cvm.SelectedCurrency = audCurrency;
                // The gain/loss account is fetched again by code so the currency gets the stored
                // row and its AccountID, not just the object built above.
                cvm.SelectedCurrency.RealisedGainLossAccount = cvm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(newGLAccount.AccountCode);
                cvm.SelectedCurrency.RealisedGainLossAccountID = cvm.SelectedCurrency.RealisedGainLossAccount.AccountID;
                cvm.ExchangeRate = 0.75;
                cvm.IsManualRate = true;
                // A manual rate of 0.75 is stored for AUD as of now. It only applies when AUD is
                // being set up in this run.
                cvm.CurrencyRate = cvm.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(cvm.SelectedCurrency, DateTime.Now,
                                                                                          cvm.ExchangeRate);
                System.Threading.Thread.Sleep(1000);
                // Executing OK saves the currency. The view model is then closed without further
                // prompts.
                cvm.OKCommand.Execute(true);
                cvm.RaiseCloseRequest(false);
                cvm = null;
            }

            //Setup Audtralian Bank Account
            vm.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            // If an earlier run saved 9173, it is found in the list read at the start and the
            // whole bank setup block is skipped.
            var newGLAccountAud = accounts.SingleOrDefault(x => x.AccountCode == "9173");
            if (newGLAccountAud == null)
            {
                newGLAccountAud = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                newGLAccountAud.AccountCode = "9173";
                newGLAccountAud.Name = "Aussie Bank";
                // Linking the GL account to AUD is what makes this a foreign-currency bank account
                // for the posting below.
                newGLAccountAud.Currency = audCurrency;
                newGLAccountAud.CurrencyID = audCurrency.CurrencyID;
                newGLAccountAud.Version = 0;
                newGLAccountAud.SortNumber = 128;

                // The bank account details hang off the GL account, and a single SaveGLAccount
                // call below stores both.
                var bankAccountAud = vm.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                bankAccountAud.BankAccountNumber = "033-088-123456";
                bankAccountAud.Country = vm.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                bankAccountAud.CountryID = bankAccountAud.Country.CountryID;
                bankAccountAud.NextChequeNumber = 1;
                bankAccountAud.OpeningBankRecBal = 0.00;
                bankAccountAud.GLAccount = newGLAccountAud;
                bankAccountAud.Version = 0;

                newGLAccountAud.BankAccount = bankAccountAud;
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(newGLAccountAud);
            }
            // The bank account list is reloaded so the 9173 account saved above can be selected.
            vm.GetAllBankAccountsFromDatabase();

            var transDate = DateTime.Now;
            var taxGroup = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // An Exempt tax group is used so the tax detail row checked later has a tax amount of
            // 0.
            var taxGroupLocal = taxGroup.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            // LastOrDefault picks the latest matching entry if more than one bank account carries
            // code 9173.
            var bankAccount = vm.BankAccounts.LastOrDefault(x => x.AccountCode == "9173");
            // Account 1050 is not created by this test, so it must already exist. Otherwise
            // GLAccount is null and the assignments below throw.
            DOFinAccountGL GLAccount = accounts.SingleOrDefault(x => x.AccountCode == "1050");

            //Setup Lodgement
            vm.SelectedBankAccount = bankAccount;
            vm.AddNewLineCommand.Execute(true);
            // AddNewLineCommand appends a blank line, so the last line in the source is the one
            // just added.
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            vm.SelectedStatementLine.TaxGroupID = taxGroupLocal.TaxGroupID;
            vm.SelectedStatementLine.Payee = "Unit Test Sales 1000AUD";
            vm.SelectedStatementLine.Debit = 1000;
            vm.SelectedStatementLine.Description = "UnitTest";
            vm.SelectedStatementLine.Code = "1050";
            vm.SelectedStatementLine.TransactionGLAccount = GLAccount;
            vm.SelectedStatementLine.TransactionGLAccountID = GLAccount.AccountID;
            vm.SelectedStatementLine.TransactionDate = transDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.None;
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;
            // User rate of 0.83333 against the bank account's currency. After posting, the stored
            // ExchangeRate is expected to be its reciprocal, 1/0.83333 ≈ 1.2000048, which is
            // 1.200005 to six places.
            vm.SelectedStatementLine.ExchangeRateUser = 0.83333;

            //Post Lodgement
            int taxDetailsBefore = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.AddDays(1)).Count;
            vm.PostStatementCommand.Execute(true);

            //Test for expected values
            var statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);
            // Journals are read for a window one day either side of transDate, for the bank
            // account, then 1050, then the bank's forex adjustment account.
            var expectedStatement = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, transDate.AddDays(-1), transDate.AddDays(1), 
                                                                                                               true); 
            var expectedStatement1 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(GLAccount.AccountID, 
                                                                                                               transDate.AddDays(-1), transDate.AddDays(1), true);
            var newGLForex = vm.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(bankAccount.AccountID);

            var expectedStatement2 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(newGLForex.AccountID, 
                                                                                                               transDate.AddDays(-1), transDate.AddDays(1), true);

            var TaxDetailTrans = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();

            // statement[0] is taken to be the line just posted.
            if (statement[0].Debit != 1000)
            {
                Assert.Fail(string.Format("Bank Statement Line Credit: {0}  Expected 1000.00", statement[0].Debit));
            }
            if (statement[0].EnteredExchangeRate != 0.83333)
            {
                Assert.Fail(string.Format("Bank Statement Line Entered ExchangeRate: {0}  Expected 1.20", statement[0].EnteredExchangeRate));
            }
            // 1/0.83333 to six decimals. The exact compare fails if stored rounding differs.
            if (statement[0].ExchangeRate != 1.200005)
            {
                Assert.Fail(string.Format("Bank Statement Line ExchangeRate: {0}  Expected 0.833333", statement[0].ExchangeRate));
            }
            if (expectedStatement[0].Credit != 1000)
            {
                Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", expectedStatement[0].Credit));
            }
            // 1050 is expected to receive 1000 × 1.2 = 1200 as a debit, against the 1000 credit
            // checked on the bank journal.
            if (expectedStatement1[0].Debit != 1200)
            {
                Assert.Fail(string.Format("Sales Account Journal: {0}  Expected 1200.00", expectedStatement1[0].Debit));
            }
            if (expectedStatement2.Count == 0)
            {
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            }
            // The 1200 − 1000 = 200 difference between the two sides is expected as a credit on
            // the forex adjustment account.
            if (expectedStatement2[0].Credit != 200)
            {
                Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 200.00", expectedStatement2[0].Credit));
            }
            if (TaxDetailTrans.Count != 1)
            {
                Assert.Fail(string.Format("TaxDetail table Count: {0}  Expected 1", TaxDetailTrans.Count));
            }
            // One new tax detail row, for the 1200 amount, with 0 tax from the Exempt group.
            if (TaxDetailTrans[0].TotalAmount != 1200)
            {
                Assert.Fail(string.Format("TaxDetail Total Amount: {0}  Expected 1200.00", TaxDetailTrans[0].TotalAmount));
            }
            if (TaxDetailTrans[0].TaxAmount != 0)
            {
                Assert.Fail(string.Format("TaxDetail Tax Amount: {0}  Expected 0.00", TaxDetailTrans[0].TaxAmount));
            }

            Assert.IsTrue(true);
        }

        [TestMethod, TestCategory("Cashbook")]
        public void BaseToForeignCurrencyPostStatementLineDebit_Valid()
        {
            CbBankRecViewModel vm = new CbBankRecViewModel();
            DateTime transDate;
            DOFinAccountGL newGLAccount;

            // Counted with DateTime.Now before the helper runs, because transDate is only set by
            // the helper.
            int taxDetailsBefore = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(DateTime.Now.AddDays(1)).Count;
            // The helper fills transDate and newGLAccount through out parameters. The lines below
            // read vm.SelectedBankAccount after this call.
            BaseToForeignCurrencyPostStatementLineDebit_Helper(vm, out transDate, out newGLAccount);

            var statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);
            // Statements are read for both the selected bank account and the account returned by
            // the helper.
            var statement1 = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(newGLAccount);
            var expectedStatement = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, 
                                                                                                               transDate.AddDays(-1), transDate.AddDays(1), true);

            var expectedStatement1 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(newGLAccount.AccountID, 
                                                                                                               transDate.AddDays(-1), transDate.AddDays(1), true);
            // Here the forex adjustment account is looked up for the helper's account, not the
            // selected bank account as in the first test.
            var newGLForex = vm.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(newGLAccount.AccountID);

            var expectedStatement2 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(newGLForex.AccountID, 
                                                                                                               transDate.AddDays(-1), transDate.AddDays(1), true);

            var TaxDetailTrans = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();

            if (statement[0].Debit != 1000)
            {
                Assert.Fail(string.Format("Bank Statement Line 1 Debit: {0}  Expected 1000.00", statement[0].Debit));
            }
            // The rate stored on the second account's line. The 1000 debit multiplied by 0.750019
            // gives 750.019, which rounds to the 750.02 credit checked next.
            if (statement1[0].ExchangeRate != 0.750019)
            {
                Assert.Fail(string.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.750019", statement1[0].ExchangeRate));
            }
            if (statement1[0].Credit != 750.02)
            {
                Assert.Fail(string.Format("Bank Statement Line 2 Credit: {0}  Expected 750.02", statement1[0].Credit));
            }
            if (expectedStatement[0].Credit != 1000)
            {
                Assert.Fail(string.Format("Bank Journal: {0}  Expected 1000.00", expectedStatement[0].Credit));
            }
            // The second account's journal is expected to show 750.02 as a debit, against 1000
            // credited on the bank journal.
            if (expectedStatement1[0].Debit != 750.02)
            {
                Assert.Fail(string.Format("Foreign Bank Journal: {0}  Expected 750.02", expectedStatement1[0].Debit));
            }
            if (expectedStatement2.Count == 0)
            {
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            }
            // The remaining 1000 − 750.02 = 249.98 is expected as a debit on the forex adjustment
            // account.
            if (expectedStatement2[0].Debit != 249.98)
            {
                Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 249.98", expectedStatement2[0].Debit));
            }
            if (TaxDetailTrans.Count != 1)
            {
                Assert.Fail(string.Format("TaxDetail table Count: {0}  Expected 1", TaxDetailTrans.Count));
            }
            // The tax row total here is the 1000 entered amount, not the converted 750.02.
            if (TaxDetailTrans[0].TotalAmount != 1000)
            {
                Assert.Fail(string.Format("TaxDetail Total Amount: {0}  Expected 1000.00", TaxDetailTrans[0].TotalAmount));
            }
            if (TaxDetailTrans[0].TaxAmount != 0)
            {
                Assert.Fail(string.Format("TaxDetail Tax Amount: {0}  Expected 0.00", TaxDetailTrans[0].TaxAmount));
            }

            Assert.IsTrue(true);
        }
        #endregion
    }
}
