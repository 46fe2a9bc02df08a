/*
 * Posts one cashbook line that moves money between two foreign-currency bank accounts, then checks
 * the statement lines and journals it produces. The test turns on multi-currency, saves manual
 * rates of 0.75 for AUD and 0.79 for USD, and creates an AUD bank account 9173 and a USD bank
 * account 9174. It posts a 100 debit on the AUD account against the USD account at an entered rate
 * of 1.02. It then reads back each bank's statement lines and the journals, dated within a day of
 * the posting, for each bank and its foreign currency adjustment account. The first figure that
 * differs from the expected one fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.BFProxy;
using Mellelix.ViewModels;
using Cinch;

using System.Windows;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;


namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        #region FX Receipt Tests

        /// <summary>
        /// Runs end to end through view models and the client helper, so it depends on seeded data:
        /// the AUD and USD currencies, GL account 3925, the two countries and an Exempt tax group.
        /// </summary>
        [TestMethod, TestCategory("Cashbook")]
        public void ForeignToForeignCurrencySaveStatementLineDebit_Valid()
        {
            // Setup the Cashbook View model to populate with Bank Account

            // Configure Cashbook Settings 
            // Setup Multi-Currency Setting 

            CbBankRecViewModel cbCashbookViewModel = new CbBankRecViewModel();
            // After this call the test queues one OK answer on the shared test message box
            // service, so an OK/Cancel prompt raised later in the flow returns OK without user
            // input.
            cbCashbookViewModel.InitializeViewModel();

            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).
                ShowOkCancelResponders.Enqueue(() => { return CustomDialogResults.OK; });

            // The flag only takes effect for later screens once it is saved through the client
            // security helper below.
            cbCashbookViewModel.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            cbCashbookViewModel.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(
                cbCashbookViewModel.CurrentApplicationSettingContext);

            // Setup the Exchange Rates

            // Save the A$
            AddEditCurrencyViewModel aecvm = new AddEditCurrencyViewModel();
            aecvm.IsTestMode = true;

            // FirstOrDefault returns null if AUD is not seeded, and the property access on the
            // next lines would then throw rather than fail an assertion.
            DOCurrency audCurrency = aecvm.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
            aecvm.SelectedCurrency = audCurrency;
            // Both the account object and its ID are set, so the currency carries the gain/loss
            // account 3925 whichever of the two the save reads.
            aecvm.SelectedCurrency.RealisedGainLossAccount =
                aecvm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("3925");

            aecvm.SelectedCurrency.RealisedGainLossAccountID = 
                aecvm.SelectedCurrency.RealisedGainLossAccount.AccountID;

            // With IsManualRate set, a rate record for now is created from ExchangeRate, so the
            // AUD rate the posting reads is 0.75.
            aecvm.ExchangeRate = 0.75;
            aecvm.IsManualRate = true;
            aecvm.CurrencyRate =
                aecvm.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(
                    aecvm.SelectedCurrency, DateTime.Now, aecvm.ExchangeRate);

            System.Threading.Thread.Sleep(1000);
            // OK saves the selected currency together with its rate; the same view model is not
            // reused for the second currency.
            aecvm.OKCommand.Execute(true);

            // Save the US$
            aecvm = new AddEditCurrencyViewModel();
            aecvm.IsTestMode = true;
            DOCurrency usdCurrency = aecvm.Currencies.FirstOrDefault(x => x.ShortCode == "USD");
            aecvm.SelectedCurrency = usdCurrency;
            aecvm.SelectedCurrency.RealisedGainLossAccount =
                aecvm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("3925");

            aecvm.SelectedCurrency.RealisedGainLossAccountID =
                aecvm.SelectedCurrency.RealisedGainLossAccount.AccountID;

            // The USD rate of 0.79 is the base for the USD-side adjustment checked at the end.
            aecvm.ExchangeRate = 0.79;
            aecvm.IsManualRate = true;
            aecvm.CurrencyRate =
                aecvm.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(
                    aecvm.SelectedCurrency, DateTime.Now, aecvm.ExchangeRate);

            System.Threading.Thread.Sleep(1000);
            aecvm.OKCommand.Execute(true);
            // After the second save the dialog is closed and the reference dropped; audCurrency
            // and usdCurrency stay in use for the bank accounts.
            aecvm.RaiseCloseRequest(false);
            aecvm = null;

            // Setup Account A$ Account

            DOFinAccountGL audAccount = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.CreateGLAccount();
            // Code 9173 is the key every later lookup of the AUD bank uses, through BankAccounts
            // and the statement line.
            audAccount.AccountCode = "9173";
            audAccount.Name = "Aussie Bank";
            audAccount.Currency = audCurrency;
            audAccount.CurrencyID = audCurrency.CurrencyID;
            audAccount.Version = 0;
            audAccount.SortNumber = 128;

            DOFinAccountBank audBankAccount = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.CreateBankAccount();
            audBankAccount.BankAccountNumber = "033-088-123456";
            audBankAccount.Country =
                    cbCashbookViewModel.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(
                    x => x.Name == "Australia");
            audBankAccount.CountryID = audBankAccount.Country.CountryID;
            audBankAccount.NextChequeNumber = 1;
            audBankAccount.OpeningBankRecBal = 0;
            // The GL account and bank record point at each other before the save, which goes
            // through the GL account only.
            audBankAccount.GLAccount = audAccount;
            audBankAccount.Version = 0;
            audAccount.BankAccount = audBankAccount;

            // The chart of accounts is fetched before and after the save, and both results are
            // discarded.
            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.SaveGLAccount(audAccount);
            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);

            // Setup Account US$ Account

            DOFinAccountGL usdAccount = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.CreateGLAccount();
            // Code 9174 identifies the USD bank, which is the target of the transfer posted below.
            usdAccount.AccountCode = "9174";
            usdAccount.Name = "United States Bank";
            usdAccount.Currency = usdCurrency;
            usdAccount.CurrencyID = usdCurrency.CurrencyID;
            usdAccount.Version = 0;
            usdAccount.SortNumber = 128.5;

            DOFinAccountBank usdBankAccount = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.CreateBankAccount();
            usdBankAccount.BankAccountNumber = "0202020202";
            usdBankAccount.Country =
                    cbCashbookViewModel.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(
                    x => x.Name.Contains("United States"));
            usdBankAccount.CountryID = usdBankAccount.Country.CountryID;
            usdBankAccount.NextChequeNumber = 1;
            usdBankAccount.OpeningBankRecBal = 0;
            usdBankAccount.GLAccount = usdAccount;
            usdBankAccount.Version = 0;
            usdAccount.BankAccount = usdBankAccount;

            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.SaveGLAccount(usdAccount);
            cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);

            // Refresh the Bank Accounts.

            cbCashbookViewModel.GetAllBankAccountsFromDatabase();
            // Selecting the AUD bank makes it the account that the new statement line and the
            // posting belong to.
            cbCashbookViewModel.SelectedBankAccount =
                cbCashbookViewModel.BankAccounts.FirstOrDefault(x => x.AccountCode == "9173");

            // Add transactions to this bank account.

            cbCashbookViewModel.AddNewLineCommand.Execute(true);
            // AddNewLineCommand appends a line, so the last entry in the source is the one just
            // added.
            cbCashbookViewModel.SelectedStatementLine = cbCashbookViewModel.StatementLinesSource.Last();

            DateTime now = DateTime.Now;
            cbCashbookViewModel.SelectedStatementLine.Code = "9174";
            cbCashbookViewModel.SelectedStatementLine.Payee = "Unit Test Foreign Exchange";
            // 100 is in AUD; with the entered rate of 1.02 the USD side becomes 100 × 1.02 = 102,
            // the credit checked on the USD statement.
            cbCashbookViewModel.SelectedStatementLine.Debit =100;
            cbCashbookViewModel.SelectedStatementLine.ExchangeRateUser = 1.02;
            cbCashbookViewModel.SelectedStatementLine.Description = "Foreign 2 Foreign Unit Test";
            List<DOFinTaxGroup> taxGrps = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // If no tax group name contains "Exempt", this is null and the next line throws.
            DOFinTaxGroup emtpyTaxCode = taxGrps.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            cbCashbookViewModel.SelectedStatementLine.TaxGroupID = emtpyTaxCode.TaxGroupID;
            // The USD bank's GL account is the line's transaction account, making this a transfer
            // from the AUD bank into the USD bank.
            DOFinAccountGL bankAcct = cbCashbookViewModel.BankAccounts.FirstOrDefault(x => x.AccountCode == "9174");
            cbCashbookViewModel.SelectedStatementLine.TransactionGLAccountID = bankAcct.AccountID;
            cbCashbookViewModel.SelectedStatementLine.TransactionDate = now;
            cbCashbookViewModel.SelectedStatementLine.Code = "9173";
            // Tax inclusive mode with an exempt group leaves the amounts with no tax taken out, so
            // the journals carry the full 100 and 102.
            cbCashbookViewModel.SelectedStatementLine.TaxMode = TaxModeType.TaxIncusive;
            cbCashbookViewModel.SelectedStatementLine.IsReconciled = false;
            cbCashbookViewModel.SelectedStatementLine.IsPosted = false;
            // Posting writes the statement lines and journals that the reads below fetch.
            cbCashbookViewModel.PostStatementCommand.Execute(true);

            List<DOFinBankStatementTran> stmtLines =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(
                cbCashbookViewModel.SelectedBankAccount);
            List<DOFinBankStatementTran> stmtLines2 =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(bankAcct);

            // The window from one day before to one day after now picks up the journals just
            // posted, dated now.
            List<DOFinJournal> journals =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                cbCashbookViewModel.SelectedBankAccount.AccountID, now.AddDays(-1), now.AddDays(1), true);

            // Each bank has its own foreign currency adjustment account, found from the bank's
            // account ID.
            DOFinAccountGL exchActI = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(
                cbCashbookViewModel.BankAccounts.FirstOrDefault(l => l.AccountCode == "9173").AccountID);
            List<DOFinJournal> journalsExchI =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                exchActI.AccountID, now.AddDays(-1), now.AddDays(1), true);

            List<DOFinJournal> journals2 =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                    bankAcct.AccountID, now.AddDays(-1), now.AddDays(1), true);

            DOFinAccountGL exchActII = cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(
                cbCashbookViewModel.BankAccounts.FirstOrDefault(l => l.AccountCode == "9174").AccountID);
            List<DOFinJournal> journalsExchII =
                cbCashbookViewModel.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(
                exchActII.AccountID, now.AddDays(-1), now.AddDays(1), true);

            // Assert.Fail throws, so checking stops at the first mismatch and its message shows
            // the actual value.
            if (stmtLines[0].Debit != 100.00)
                Assert.Fail(string.Format("Bank Statement Line 1 Debit: {0}  Expected 100.00",
                    stmtLines[0].Debit));
            // The stored rate is rounded to two places before the compare; 0.75 is the AUD rate
            // saved above, not the entered 1.02.
            if (Math.Round(stmtLines[0].ExchangeRate, 2) != 0.75)
                Assert.Fail(string.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.75",
                    Math.Round(stmtLines[0].ExchangeRate, 2)));
            if (Math.Round(stmtLines[0].EnteredExchangeRate, 2) != 1.02)
                Assert.Fail(string.Format("Bank Statement Line 2 EnteredExchangeRate: {0}  Expected 1.02",
                    Math.Round(stmtLines[0].EnteredExchangeRate, 2)));
            if (stmtLines2[0].Credit != 102.00)
                Assert.Fail(string.Format("Bank Statement Line 2 Credit: {0}  Expected 102.00",
                    stmtLines2[0].Credit));
            if (journals[0].Credit != 100.00)
                Assert.Fail(string.Format("Foreign Bank Journal: {0}  Expected 100.00",
                    journals[0].Credit));
            // The expected 25.00 equals 100 − 100 × 0.75, the AUD amount minus its base value at
            // the saved rate.
            if (journalsExchI[0].Credit != 25.00)
                Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 25.0",
                    journalsExchI[0].Credit));
            if (journals2[0].Debit != 102.00)
                Assert.Fail(string.Format("Foreign Bank Journal 2: {0}  Expected 102.00",
                    journals2[0].Debit));
            // The expected 21.42 equals 102 − 102 × 0.79 = 102 − 80.58, the same working on the
            // USD side.
            if (journalsExchII[0].Debit != 21.42)
                Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 21.42",
                    journalsExchII[0].Debit));
            // The AUD bank is expected to carry a second journal row, a debit of 1.58, after the
            // 100 credit.
            if (journals[1].Debit != 1.58)
                Assert.Fail(string.Format("Bank Journal: {0}  Expected 1.58",
                    journals[1].Debit));


            // This line runs only when no check above called Assert.Fail.
            Assert.IsTrue(true);
        }

        #endregion
    }
}
