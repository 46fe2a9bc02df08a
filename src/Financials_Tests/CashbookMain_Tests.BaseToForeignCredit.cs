/*
 * Tests posting a cashbook statement line on a base-currency bank account whose transaction
 * account is an AUD foreign bank account. Each run first makes sure the needed records exist: GL
 * account 1960 as the realised gain/loss account, multi-currency switched on, an AUD currency with
 * a manual 0.75 rate, and GL account 9173 with an attached Australian bank account. Each record is
 * created only when a lookup by code finds none. The helper enters a 1000 debit line, saves and
 * posts it, and hands back the date and the foreign account through out parameters. The credit
 * test repeats the setup with a 1000 credit, then reads back statements, journals and tax details
 * and checks the converted amounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Mellelix.CommonUtilities;
using Cinch;
using Mellelix.DataObjects.Financials;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects;
using System.Threading;

namespace Mellelix.Tests.Financials_Tests
{
    public partial class CashbookMain_Tests : TestBase
    {
        // Helper Function
        public static void BaseToForeignCurrencyPostStatementLineDebit_Helper(CbBankRecViewModel vm, out DateTime testDate, out DOFinAccountGL foreignAccount)
        {
            // Loads the view model's data; it has to run before BankAccounts is indexed on the
            // next line, which throws if the list is empty.
            vm.InitializeViewModel();
            // The first bank account becomes the account the statement line is entered on, and the
            // queued OK on the next line answers an OK/Cancel prompt raised later in the run.
            vm.SelectedBankAccount = vm.BankAccounts[0];
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // Create the needed objects in the database.
            List<DOFinAccountGL> accounts = vm.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            // SingleOrDefault returns null when no account has code 1960 and throws if more than
            // one does, so the setup relies on the code being unique.
            DOFinAccountGL Account = accounts.SingleOrDefault(x => x.AccountCode == "1960");
            if (Account == null)
            {
                // Created and saved before the currency setup below, because the AUD currency
                // looks this account up by code to use as its realised gain/loss account.
                Account = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                Account.AccountCode = "1960";
                Account.Name = "Realised Gain/Loss";
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(Account);
            }
            // Multi-currency is switched on and saved to the application settings before any
            // foreign-currency account or line is set up.
            vm.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            vm.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(vm.CurrentApplicationSettingContext);

            AddEditCurrencyViewModel ac = new AddEditCurrencyViewModel() { IsTestMode = true };
            List<DOCurrency> currencies = vm.CurrentClientHelper.ClientFinancial.GetCurrencies(true);
            // A stored AUD currency is reused; otherwise the entry is taken from the currency view
            // model's own list and committed through that view model's OK command.
            DOCurrency currency = currencies.SingleOrDefault(x => x.ShortCode == "AUD");
            if (currency == null)
            {
                // If that list holds no AUD entry this yields null, and the property access two
                // lines down throws.
                currency = ac.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                ac.SelectedCurrency = currency;
                ac.SelectedCurrency.RealisedGainLossAccount = ac.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(Account.AccountCode);
                ac.SelectedCurrency.RealisedGainLossAccountID = ac.SelectedCurrency.RealisedGainLossAccount.AccountID;
                // The manual rate of 0.75 is what the credit test later expects on the foreign
                // statement line: 1000 × 0.75 = 750.
                ac.ExchangeRate = 0.7500;
                ac.IsManualRate = true;
                ac.CurrencyRate = ac.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(ac.SelectedCurrency, DateTime.Now, ac.ExchangeRate);
                Thread.Sleep(1000);
                ac.OKCommand.Execute(true);
                ac.RaiseCloseRequest(false);
                ac = null;
            }

            vm.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            // This searches the list read at the start of the method, so an account 9173 saved by
            // an earlier run is found here and not created again.
            DOFinAccountGL account = accounts.SingleOrDefault(x => x.AccountCode == "9173");
            if (account == null)
            {
                // The new GL account and its bank account point at each other before the single
                // SaveGLAccount call stores them.
                account = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                account.AccountCode = "9173";
                account.Name = "Aussie Bank";
                account.Currency = currency;
                account.CurrencyID = currency.CurrencyID;
                account.Version = 0;
                account.SortNumber = 128;
                DOFinAccountBank acctBank = vm.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                acctBank.BankAccountNumber = "033-088-123456";
                // Requires a country named Australia; if none exists, FirstOrDefault gives null
                // and the next line throws.
                acctBank.Country = vm.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                acctBank.CountryID = acctBank.Country.CountryID;
                acctBank.NextChequeNumber = 1;
                acctBank.OpeningBankRecBal = 0;
                acctBank.GLAccount = account;
                acctBank.Version = 0;
                account.BankAccount = acctBank;
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(account);
            }
            // Reloads BankAccounts so that account 9173, possibly saved above after the view model
            // was initialised, can be found by the Last call below.
            vm.GetAllBankAccountsFromDatabase();
            // Adds an empty statement line; the last entry of StatementLinesSource is taken to be
            // the new one and selected for editing.
            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            // Captured once, so the same timestamp serves as the line's transaction date and,
            // through the out parameter, for the caller's date-range queries.
            testDate = DateTime.Now;

            List<DOFinTaxGroup> taxGroups;
            DOFinTaxGroup taxGroup;
            taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // The first tax group whose name contains Exempt; if none exists, taxGroup is null and
            // reading TaxGroupID below throws.
            taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            // Last throws if no bank account has code 9173; when several match, the last one is
            // used.
            foreignAccount = vm.BankAccounts.Last(x => x.AccountCode == "9173");
            vm.SelectedStatementLine.Code = "9173";
            vm.SelectedStatementLine.Payee = "Unit Test Foreign Exchange";
            vm.SelectedStatementLine.Debit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            vm.SelectedStatementLine.TransactionGLAccount = foreignAccount;
            vm.SelectedStatementLine.TransactionGLAccountID = foreignAccount.AccountID;
            vm.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionDate = testDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;
            // A user rate of 1.3333 is roughly the reciprocal of the stored 0.75 rate (1 / 0.75 ≈
            // 1.3333).
            vm.SelectedStatementLine.ExchangeRateUser = 1.3333;

            // The line is saved first and then posted; the helper checks no outcome and leaves
            // that to the code that calls it.
            vm.SaveStatementCommand.Execute(true);
            vm.PostStatementCommand.Execute(true);
        }

        /// <summary>
        /// Posts a 1000 credit on the base bank account against the AUD account, then checks both
        /// statements, three journals and the new tax detail.
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void BaseToForeignCurrencyPostStatementLineCredit_Valid()
        {
            CbBankRecViewModel vm = new CbBankRecViewModel();
            vm.InitializeViewModel();
            vm.SelectedBankAccount = vm.BankAccounts[0];
            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

            // Create the needed objects in the database.
            List<DOFinAccountGL> accounts = vm.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            DOFinAccountGL Account = accounts.SingleOrDefault(x => x.AccountCode == "1960");
            if (Account == null)
            {
                Account = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                Account.AccountCode = "1960";
                Account.Name = "Realised Gain/Loss";
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(Account);
            }
            vm.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            vm.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(vm.CurrentApplicationSettingContext);

            List<DOCurrency> currencies = vm.CurrentClientHelper.ClientFinancial.GetCurrencies(true);
            DOCurrency currency = currencies.SingleOrDefault(x => x.ShortCode == "AUD");
            if (currency == null)
            {
                var ac = new AddEditCurrencyViewModel() { IsTestMode = true };
                currency = ac.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                ac.SelectedCurrency = currency;
                ac.SelectedCurrency.RealisedGainLossAccount = ac.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(Account.AccountCode);
                ac.SelectedCurrency.RealisedGainLossAccountID = ac.SelectedCurrency.RealisedGainLossAccount.AccountID;
                ac.ExchangeRate = 0.7500;
                ac.IsManualRate = true;
                ac.CurrencyRate = ac.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(ac.SelectedCurrency, DateTime.Now, 0.7500);
                Thread.Sleep(1000);
                ac.OKCommand.Execute(true);
                ac.RaiseCloseRequest(false);
                ac = null;
            }

            vm.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            DOFinAccountGL account = accounts.SingleOrDefault(x => x.AccountCode == "9173");
            if (account == null)
            {
                account = vm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                account.AccountCode = "9173";
                account.Name = "Aussie Bank";
                account.Currency = currency;
                account.CurrencyID = currency.CurrencyID;
                account.Version = 0;
                account.SortNumber = 128;
                DOFinAccountBank acctBank = vm.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                acctBank.BankAccountNumber = "033-088-123456";
                acctBank.Country = vm.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                acctBank.CountryID = acctBank.Country.CountryID;
                acctBank.NextChequeNumber = 1;
                acctBank.OpeningBankRecBal = 0;
                acctBank.GLAccount = account;
                acctBank.Version = 0;
                account.BankAccount = acctBank;
                vm.CurrentClientHelper.ClientFinancial.SaveGLAccount(account);
            }
            vm.GetAllBankAccountsFromDatabase();
            vm.AddNewLineCommand.Execute(true);
            vm.SelectedStatementLine = vm.StatementLinesSource.Last();
            DateTime testDate = DateTime.Now;

            List<DOFinTaxGroup> taxGroups;
            DOFinTaxGroup taxGroup;
            taxGroups = vm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            var foreignAccount = vm.BankAccounts.Last(x => x.AccountCode == "9173");
            vm.SelectedStatementLine.Code = "9173";
            vm.SelectedStatementLine.Payee = "Unit Test Foreign Exchange";
            // Credit rather than Debit is what sets this test's line apart from the helper's.
            vm.SelectedStatementLine.Credit = 1000.00;
            vm.SelectedStatementLine.Description = "UnitTest";
            vm.SelectedStatementLine.TransactionGLAccount = foreignAccount;
            vm.SelectedStatementLine.TransactionGLAccountID = foreignAccount.AccountID;
            vm.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            vm.SelectedStatementLine.TransactionDate = testDate;
            vm.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            vm.SelectedStatementLine.IsReconciled = false;
            vm.SelectedStatementLine.IsPosted = false;
            // Although 1.333333 ≈ 1 / 0.75 is entered here, the foreign statement line is still
            // expected to carry the stored 0.75 rate.
            vm.SelectedStatementLine.ExchangeRateUser = 1.333333;
            // Counted before posting: with, say, 5 rows before and 6 after, ordering by
            // TaxDetailID and skipping 5 leaves only the row from this posting, provided new rows
            // get higher IDs.
            int taxDetailsBefore = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(testDate.AddDays(1)).Count;

            vm.SaveStatementCommand.Execute(true);
            vm.PostStatementCommand.Execute(true);

            List<DOFinBankStatementTran> statement = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vm.SelectedBankAccount);
            List<DOFinBankStatementTran> statement2 = vm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(foreignAccount);
            // The window runs from a day before to a day after testDate, so the posting falls
            // inside it whatever time of day the test runs.
            List<DOFinJournal> journals = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vm.SelectedBankAccount.AccountID, testDate.AddDays(-1), testDate.AddDays(1), true);
            List<DOFinJournal> journals2 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(foreignAccount.AccountID, testDate.AddDays(-1), testDate.AddDays(1), true);
            // The foreign currency adjustment account linked to account 9173; its journal should
            // hold the gap between the base and converted amounts.
            var faAccount = vm.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(foreignAccount.AccountID);
            var journals3 = vm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(faAccount.AccountID, testDate.AddDays(-1), testDate.AddDays(1), true);
            var taxDetails = vm.CurrentClientHelper.ClientFinancial.GetTaxDetails(testDate.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();

            //  Post date is 1 day greater that today's date just to insure the dates will always match.
            if (statement[0].Credit != 1000)
            {
                Assert.Fail(String.Format("Bank Statement Line 1 Credit: {0}  Expected 1000.00", statement[0].Credit));
            }
            // 0.75 and 750 are exact in binary floating point, so these exact comparisons hold
            // when the conversion is 1000 × 0.75.
            if (statement2[0].ExchangeRate != 0.75)
            {
                Assert.Fail(String.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.75", statement2[0].ExchangeRate));
            }
            if (statement2[0].Debit != 750)
            {
                Assert.Fail(String.Format("Bank Statement Line 2 Debit: {0}  Expected 750.00", statement2[0].Debit));
            }
            // The credit line appears as a 1000 debit in the base bank journal, while the foreign
            // bank journal is credited the converted 750.
            if (journals[0].Debit != 1000)
            {
                Assert.Fail(String.Format("Bank Journal: {0}  Expected 1000.00", journals[0].Debit));
            }
            if (journals2[0].Credit != 750)
            {
                Assert.Fail(String.Format("Foreign Bank Journal: {0}  Expected 750.00", journals2[0].Credit));
            }
            if (journals3.Count == 0)
            {
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            }
            // Worked out as 1000 − 750 = 250, the part of the base amount not covered by the
            // converted foreign amount; the count check above keeps index 0 in range.
            if (journals3[0].Credit != 250)
            {
                Assert.Fail(String.Format("Foreign Bank Journal Adjustment: {0}  Expected 250.00", journals3[0].Credit));
            }
            // Only the tax details added by this posting are counted; earlier ones are skipped.
            if (taxDetails.Count != 1)
            {
                Assert.Fail(String.Format("TaxDetail table Count: {0}  Expected 1", taxDetails.Count));
            }
            // The tax detail total stays at the base amount of 1000, and the group picked by the
            // Exempt name match is expected to add no tax.
            if (taxDetails[0].TotalAmount != 1000)
            {
                Assert.Fail(String.Format("TaxDetail Total Amount: {0}  Expected 1000.00", taxDetails[0].TotalAmount));
            }
            if (taxDetails[0].TaxAmount != 0)
            {
                Assert.Fail(String.Format("TaxDetail Tax Amount: {0}  Expected 0.00", taxDetails[0].TaxAmount));
            }
            
            // Reached only when none of the checks above called Assert.Fail, which throws and ends
            // the test.
            Assert.IsTrue(true);
        }
    }
}
