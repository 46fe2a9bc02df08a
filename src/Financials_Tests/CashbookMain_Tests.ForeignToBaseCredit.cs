/*
 * Posts a 750 credit on a statement line of a foreign-currency bank account and checks the
 * base-currency amounts that result. It first makes sure the realised gain/loss GL account 1960,
 * the AUD currency and the AUD bank GL account 9173 exist, creating each only when a lookup
 * misses. Multi-currency is switched on before any posting. After PostStatementCommand runs, it
 * reads back statement lines, journals, the exchange-adjustment journal and the tax details added
 * by this posting. The second-run test calls the same method twice, so data saved by the first
 * call shapes the second.
 */
namespace Mellelix.Tests.Financials_Tests
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows;

    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Mellelix.CommonUtilities;
    using Mellelix.DataObjects;
    using Mellelix.ViewModels;
    using Cinch;
    using Mellelix.DataObjects.Common;
    using Mellelix.DataObjects.Financials;
    

    public partial class CashbookMain_Tests : Mellelix.Tests.Bases.TestBase
    {
    #region Foreign Currency

        /// <summary>
        /// Save a valid credit line on a foreign currency bank
        /// Make the entry on a foreign exchange rate line
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void ForeignToBaseCurrencySaveStatementLineCredit_Valid()
        {
            CbBankRecViewModel CashbookMain = new CbBankRecViewModel();
            CashbookMain.InitializeViewModel();

            //Always display the dialog message Yes
            //We have to do this as the UnitTests don't properly support text focus and update the
            //FATForeignConvertVM       (Foreign Amount Total)
            (CbBankRecViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(new Func<CustomDialogResults>(() => { return CustomDialogResults.Yes; }));

            List<DOFinAccountGL> glAccts;
            glAccts = CashbookMain.CurrentClientHelper.ClientFinancial.GetGLAccounts();

            //Create a GL account to post our realised gains on
            DOFinAccountGL glAcctRG = glAccts.SingleOrDefault(x => x.AccountCode == "1960");
            // Creating the account only when the code lookup misses lets repeated runs reuse the
            // saved account instead of adding a duplicate code.
            if (glAcctRG == null)
            {
                glAcctRG = CashbookMain.CurrentClientHelper.ClientFinancial.CreateGLAccount(); 
                glAcctRG.AccountCode = "1960";
                glAcctRG.Name = "Realised Gain/Loss";
                // don't need to set anything else, defaults are fine - assume a profit/loss result type for account
                CashbookMain.CurrentClientHelper.ClientFinancial.SaveGLAccount(glAcctRG);
            }

            //Make sure that Multi-currency is turned on
            CashbookMain.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            CashbookMain.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(CashbookMain.CurrentApplicationSettingContext);

            //Create a foreign currency
            DOCurrency Currency = CashbookMain.CurrentClientHelper.ClientFinancial.GetCurrencies(true).SingleOrDefault(x => x.ShortCode == "AUD");
            // When AUD already exists, this block is skipped and no new rate is created; the
            // statement line still carries its own user rate of 0.75.
            if (Currency == null)
            {
                //Dont use the AddEdit VM SaveCommand as this persists all of the data to the database
                //and we don't want to do that, just get the object model linked up
                AddEditCurrencyViewModel CurrencyVM = new AddEditCurrencyViewModel();
                CurrencyVM.IsTestMode = true;

                // The currency comes from the view model's own list, not from the GetCurrencies
                // result above, so it is linked to the objects that OKCommand works on.
                Currency = CurrencyVM.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                CurrencyVM.SelectedCurrency = Currency;

                // The account is fetched again by code through the view model's client helper, so
                // that its AccountID is copied into RealisedGainLossAccountID on the next line.
                CurrencyVM.SelectedCurrency.RealisedGainLossAccount = CurrencyVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(glAcctRG.AccountCode);
                CurrencyVM.SelectedCurrency.RealisedGainLossAccountID = CurrencyVM.SelectedCurrency.RealisedGainLossAccount.AccountID;

                //Add a rate so we can calculate things...
                CurrencyVM.ExchangeRate = 0.75;
                CurrencyVM.IsManualRate = true;
                // The rate is dated now and matches the 0.75 set on the statement line, so both
                // give the same conversion.
                CurrencyVM.CurrencyRate = CurrencyVM.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(CurrencyVM.SelectedCurrency, DateTime.Now, 0.75);

                System.Threading.Thread.Sleep(1000);
                // With IsTestMode set, OKCommand is run and the dialog is then closed without a
                // result.
                CurrencyVM.OKCommand.Execute(true);
                CurrencyVM.RaiseCloseRequest(false);
                CurrencyVM = null;
            }
            

            //Refresh our chart of accounts
            CashbookMain.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);

            // glAccts was read before anything was created in this run, so an account 9173 saved
            // earlier in this same run would not be found by this lookup.
            DOFinAccountGL glAcct = glAccts.SingleOrDefault(x => x.AccountCode == "9173");
            if (glAcct == null)            
            {
                glAcct = CashbookMain.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                glAcct.AccountCode = "9173";
                glAcct.Name = "Aussie Bank";
                glAcct.Currency = Currency;
                // The bank GL account is tied to the AUD currency, and this is what makes postings
                // to it foreign-currency postings.
                glAcct.CurrencyID = Currency.CurrencyID;

                glAcct.Version = 0;
                glAcct.SortNumber = 128;

                // set properties required for save
                DOFinAccountBank bnkAcct = CashbookMain.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                bnkAcct.BankAccountNumber = "033-088-123456";
                // The Australia country lookup must succeed, because the next line reads its
                // CountryID.
                bnkAcct.Country = CashbookMain.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                bnkAcct.CountryID = bnkAcct.Country.CountryID;
                bnkAcct.NextChequeNumber = 1;
                bnkAcct.OpeningBankRecBal = 0;

                // connect checking account and bank account (the order of these statements matters!)
                bnkAcct.GLAccount = glAcct;
                bnkAcct.Version = 0;
                glAcct.BankAccount = bnkAcct;

                // The bank account is saved together with its GL account through the link set just
                // above.
                CashbookMain.CurrentClientHelper.ClientFinancial.SaveGLAccount(glAcct);

                // The chart is refreshed so that the new account is visible to later lookups.
                CashbookMain.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            }

            // Bank accounts are reloaded so that 9173 is in the list; Last picks the most recent
            // match if the code appears more than once.
            CashbookMain.GetAllBankAccountsFromDatabase();
            CashbookMain.SelectedBankAccount = CashbookMain.BankAccounts.Last(x => x.AccountCode == "9173");            
            
            //Start entering data
            CashbookMain.AddNewLineCommand.Execute(true);
            // The new line is appended, so the last source entry is the one just added.
            CashbookMain.SelectedStatementLine = CashbookMain.StatementLinesSource.Last();

            DateTime dt = DateTime.Now;
            // Code and the transaction account both use the first entry in BankAccounts, which
            // need not be the selected 9173 account.
            CashbookMain.SelectedStatementLine.Code = CashbookMain.BankAccounts[0].AccountCode;
            CashbookMain.SelectedStatementLine.Payee = "Unit Test Foreign Exchange";
            // A credit of 750 at a rate of 0.75 converts to 750 / 0.75 = 1000 in base currency,
            // and the checks below expect that figure.
            CashbookMain.SelectedStatementLine.Credit = 750.00;
            CashbookMain.SelectedStatementLine.ExchangeRateUser = 0.75;
            CashbookMain.SelectedStatementLine.Description = "UnitTest";
            List<DOFinTaxGroup> taxGroups = CashbookMain.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // An exempt tax group is chosen so that the expected tax amount is 0.
            DOFinTaxGroup taxGroup = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            DOFinAccountGL glAccountTran = CashbookMain.BankAccounts[0];
            CashbookMain.SelectedStatementLine.TransactionGLAccount = glAccountTran;
            CashbookMain.SelectedStatementLine.TransactionGLAccountID = glAccountTran.AccountID;
            CashbookMain.SelectedStatementLine.TaxGroupID = taxGroup.TaxGroupID;
            CashbookMain.SelectedStatementLine.TransactionDate = dt;
            CashbookMain.SelectedStatementLine.TaxMode = TaxModeType.Exclusive;
            CashbookMain.SelectedStatementLine.IsReconciled = false;
            CashbookMain.SelectedStatementLine.IsPosted = false;
            // Tax details are counted before posting so that rows from earlier runs can be skipped
            // later.
            int taxDetailsBefore = CashbookMain.CurrentClientHelper.ClientFinancial.GetTaxDetails(dt.AddDays(1)).Count;
            
            CashbookMain.PostStatementCommand.Execute(true);
            

            //Retrieve data for assertions...
            List<DOFinBankStatementTran> bsLinesBank = 
                CashbookMain.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(CashbookMain.SelectedBankAccount);
            // The other side of the posting is read from the transaction account's statement.
            List<DOFinBankStatementTran> bsLinesAcct =
                CashbookMain.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(glAccountTran);
            // Journals are searched from a day before to a day after dt, so the window covers the
            // posting time.
            List<DOFinJournal> bankJournalRecsCredit =
                CashbookMain.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(CashbookMain.SelectedBankAccount.AccountID,
                dt.AddDays(-1), dt.AddDays(1), true);
            List<DOFinJournal> glJournalRecsDebit =
                CashbookMain.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(glAccountTran.AccountID,
                dt.AddDays(-1), dt.AddDays(1), true);
            // The exchange-adjustment account is looked up from the bank account's ID.
            DOFinAccountGL glAcctExchangeAdjust = 
                CashbookMain.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(CashbookMain.SelectedBankAccount.AccountID);
            List<DOFinJournal> glJournalRecsExchange =
            CashbookMain.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(glAcctExchangeAdjust.AccountID,
                    dt.AddDays(-1), dt.AddDays(1), true);
            // Ordering by ID and skipping the earlier count leaves only rows added since the count
            // at the start.
            List<DOFinTaxDetail> tds =
                CashbookMain.CurrentClientHelper.ClientFinancial.GetTaxDetails(dt.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();

            //Validate our data
            if (bsLinesBank[0].Credit != 750.00)
                Assert.Fail(String.Format("Bank Statement Line 1 Credit: {0}  Expected 750.00", bsLinesBank[0].Credit));
            // The entered rate is rounded to two places before it is compared with 0.75.
            if (Math.Round(bsLinesBank[0].EnteredExchangeRate, 2)!= 0.75)
                Assert.Fail(String.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.75", bsLinesBank[0].ExchangeRate));

            // The converted amount is 750 / 0.75 = 1000.
            if (bsLinesAcct[0].Debit != 1000.00)
                Assert.Fail(String.Format("Bank Statement Line 2 Debit: {0}  Expected 1000", bsLinesAcct[0].Debit));

            if (bankJournalRecsCredit[0].Debit != 750.00)
                Assert.Fail(String.Format("Bank Journal: {0}  Expected 750.00", bankJournalRecsCredit[0].Debit));

            if (glJournalRecsDebit[0].Credit != 1000.00)
                Assert.Fail(String.Format("Foreign Bank Journal: {0}  Expected 1000.00", glJournalRecsDebit[0].Credit));

            // The count is checked first, so an empty result gives a clear failure instead of an
            // index exception.
            if (glJournalRecsExchange.Count == 0)
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            // The adjustment is the difference between the two sides: 1000 − 750 = 250.
            if (glJournalRecsExchange[0].Debit != 250.00)
                Assert.Fail(String.Format("Foreign Bank Journal Adjustment: {0}  Expected 250.00", glJournalRecsExchange[0].Debit));

            // Only the tax details added by this posting are counted; earlier ones are skipped.
            if (tds.Count != 1)
                Assert.Fail(String.Format("TaxDetail table Count: {0}  Expected 1", tds.Count));
            // The tax detail holds the base amount of 1000.
            if (tds[0].TotalAmount != 1000)
                Assert.Fail(String.Format("TaxDetail Total Amount: {0}  Expected 1000.00", tds[0].TotalAmount));
            // The tax is 0 because the group is exempt.
            if (tds[0].TaxAmount != 0)
                Assert.Fail(String.Format("TaxDetail Tax Amount: {0}  Expected 0.00", tds[0].TaxAmount));

            //Done.
            Assert.IsTrue(true);
        }

        /// <summary>
        /// The same credit line saved a second time against the same database, whose account and
        /// currency are then reused
        /// </summary>
        [TestMethod()]
        [TestCategory("Cashbook")]
        public void ForeignToBaseCurrencySaveStatementLineCredit_SecondRun_Valid()
        {
            // The second call runs against the account and currency saved by the first, so it
            // takes the paths where the lookups at the top find existing data.
            ForeignToBaseCurrencySaveStatementLineCredit_Valid();
            ForeignToBaseCurrencySaveStatementLineCredit_Valid();
        }

    #endregion

    }
}
