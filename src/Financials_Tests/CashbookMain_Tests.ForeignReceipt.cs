/*
 * Posts a receipt in a foreign currency through the cashbook bank reconciliation view model, then
 * checks the ledger entries that result. The test first makes sure the data it needs exists: GL
 * account 1960 for realised gain/loss, multi-currency switched on, an AUD currency with a manual
 * rate, and an AUD bank GL account 9173. It adds one statement line that credits 1000 AUD to sales
 * account 1050 at a user rate of 0.83333 and posts it. It then reads back the statement line, the
 * bank, sales and foreign-adjust journals, and the tax details created by the post, and fails with
 * the observed value on any mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Threading;

namespace Mellelix.Tests.Financials_Tests
{
    /// <summary>
    ///This is a test class for CBMainViewModel and is intended
    ///to contain all CBMainViewModel Unit Tests
    ///</summary>
    public partial class CashbookMain_Tests : TestBase
    {
        /// <summary>
        /// Create a Foreign Currency Cashbook Receipt Posted Statement Line With Debit to a Bank Account with a different currency
        /// </summary>
        [TestMethod, TestCategory("Cashbook")]
        public void ForeignCurrencyCashbookReceiptPostStatementLineDebit_Valid()
        {
            // Every data call below goes through this view model's CurrentClientHelper, so it is
            // created and initialised before anything else.
            CbBankRecViewModel bankRecVM = new CbBankRecViewModel();
            bankRecVM.InitializeViewModel();

            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(delegate { return CustomDialogResults.OK; });

            // The list is fetched once and later lookups for 9173 and 1050 search this snapshot,
            // so accounts saved after this point are not in it.
            List<DOFinAccountGL> glAccts;

            glAccts = bankRecVM.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            // SingleOrDefault throws if more than one account has code 1960, and returns null when
            // there is none, which triggers creation below.
            DOFinAccountGL realisedGainLossCbAcct = glAccts.SingleOrDefault(x => x.AccountCode == "1960");

            if (realisedGainLossCbAcct == null)
            {
                realisedGainLossCbAcct = bankRecVM.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                realisedGainLossCbAcct.AccountCode = "1960";
                realisedGainLossCbAcct.Name = "Realised Gain/Loss";
                bankRecVM.CurrentClientHelper.ClientFinancial.SaveGLAccount(realisedGainLossCbAcct);
            }

            // Multi-currency is turned on and saved before the currency and the foreign bank
            // account are set up, and before posting.
            bankRecVM.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            bankRecVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(bankRecVM.CurrentApplicationSettingContext);

            AddEditCurrencyViewModel curVM = new AddEditCurrencyViewModel();
            curVM.IsTestMode = true;

            //Get AUD Currency
            DOCurrency audCurrency = bankRecVM.CurrentClientHelper.ClientFinancial.GetCurrencies(true).SingleOrDefault(x => x.ShortCode == "AUD");

            // AUD is set up only when the client has no currency with that code yet. It is taken
            // from the currency view model's own list and linked to the 1960 gain/loss account,
            // both by object and by ID.
            if (audCurrency == null)
            {
                audCurrency = curVM.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                curVM.SelectedCurrency = audCurrency;
                curVM.SelectedCurrency.RealisedGainLossAccount = curVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(realisedGainLossCbAcct.AccountCode);
                curVM.SelectedCurrency.RealisedGainLossAccountID = curVM.SelectedCurrency.RealisedGainLossAccount.AccountID;
                // This manual 0.75 rate is only the currency's default. The posted line overrides
                // it with its own user rate of 0.83333.
                curVM.ExchangeRate = 0.75;
                curVM.IsManualRate = true;

                //provide default exchange rate for tests
                curVM.CurrencyRate =
                    curVM.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(curVM.SelectedCurrency, DateTime.Now, curVM.ExchangeRate);

                Thread.Sleep(1000);
                curVM.OKCommand.Execute(true);

                //close it
                curVM.RaiseCloseRequest(false);
                curVM = null;
            }


            bankRecVM.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            DOFinAccountGL cbBankAccount = glAccts.SingleOrDefault(x => x.AccountCode == "9173");

            // The bank account is built only when 9173 is missing from the earlier snapshot. The
            // GL account and the bank record point at each other, and saving the GL account is the
            // only save call made for them.
            if (cbBankAccount == null)
            {
                cbBankAccount = bankRecVM.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                cbBankAccount.AccountCode = "9173";
                cbBankAccount.Name = "Aussie Bank";
                cbBankAccount.Currency = audCurrency;
                cbBankAccount.CurrencyID = audCurrency.CurrencyID;
                cbBankAccount.Version = 0;
                cbBankAccount.SortNumber = 128;
                DOFinAccountBank bnkAcct = bankRecVM.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                bnkAcct.BankAccountNumber = "033-088-123456";
                bnkAcct.Country = bankRecVM.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                bnkAcct.CountryID = bnkAcct.Country.CountryID;
                bnkAcct.NextChequeNumber = 1;
                bnkAcct.OpeningBankRecBal = 0;
                bnkAcct.GLAccount = cbBankAccount;
                bnkAcct.Version = 0;

                cbBankAccount.BankAccount = bnkAcct;
                bankRecVM.CurrentClientHelper.ClientFinancial.SaveGLAccount(cbBankAccount);
            }

            //ReloadAccounts
            bankRecVM.GetAllBankAccountsFromDatabase();

            // One timestamp serves as the transaction date and as the middle of the ±1 day windows
            // used when querying journals.
            DateTime dt = DateTime.Now;

            //Get a Tax Group
            List<DOFinTaxGroup> TaxGroups = bankRecVM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // An exempt tax group is used so the tax amount checked at the end is 0.
            // FirstOrDefault returns null if no group name contains "Exempt", and the later
            // TaxGroupID access would then throw.
            DOFinTaxGroup tgExempt = TaxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            // The account is taken from the reloaded BankAccounts list, so it is the copy known to
            // the view model rather than the local cbBankAccount.
            DOFinAccountGL cbBankAcct = bankRecVM.BankAccounts.LastOrDefault(x => x.AccountCode == "9173");
            DOFinAccountGL GLSalesAcct = glAccts.SingleOrDefault(x => x.AccountCode == "1050"); //Sales

            bankRecVM.SelectedBankAccount = cbBankAcct;
            bankRecVM.AddNewLineCommand.Execute(true);
            // AddNewLine appends to the source, so the last line is the one just added.
            bankRecVM.SelectedStatementLine = bankRecVM.StatementLinesSource.Last();
            bankRecVM.SelectedStatementLine.TaxGroupID = tgExempt.TaxGroupID;
            bankRecVM.SelectedStatementLine.Payee = "Unit Test Sales 1000AUD";
            // The amount is in the bank account's currency, AUD.
            bankRecVM.SelectedStatementLine.Credit = 1000.00;
            bankRecVM.SelectedStatementLine.Description = "UnitTest";
            bankRecVM.SelectedStatementLine.Code = "1050";
            bankRecVM.SelectedStatementLine.TransactionGLAccount = GLSalesAcct;
            bankRecVM.SelectedStatementLine.TransactionGLAccountID = GLSalesAcct.AccountID;
            bankRecVM.SelectedStatementLine.TransactionDate = dt;
            bankRecVM.SelectedStatementLine.TaxMode = TaxModeType.TaxExclusive;
            bankRecVM.SelectedStatementLine.IsReconciled = false;
            bankRecVM.SelectedStatementLine.IsPosted = false;
            // Worked numbers: 1000 / 0.83333 ≈ 1200.0048, which is 1200.00 to cents, and 1 /
            // 0.83333 ≈ 1.2000048, which is 1.200005 to six places. The checks below expect these
            // values.
            bankRecVM.SelectedStatementLine.ExchangeRateUser = 0.83333;
            // The tax detail count is taken before posting. After ordering by TaxDetailID,
            // Skip(taxDetailsBefore) then leaves only the rows with the highest IDs, which the
            // checks treat as the ones this post created.
            int taxDetailsBefore = bankRecVM.CurrentClientHelper.ClientFinancial.GetTaxDetails(dt.AddDays(1)).Count;
            bankRecVM.PostStatementCommand.Execute(true);

            //Get the Cb Posted Bank Statement
            List<DOFinBankStatementTran> postedCB = bankRecVM.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(bankRecVM.SelectedBankAccount);

            //Get Bank Journal  (xx journals)
            List<DOFinJournal> bankJournal =
                bankRecVM.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(bankRecVM.SelectedBankAccount.AccountID, dt.AddDays(-1), dt.AddDays(1), true);

            //Get Sales Journal (xx journals)
            List<DOFinJournal> salesJournal =
                bankRecVM.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(GLSalesAcct.AccountID, dt.AddDays(-1), dt.AddDays(1), true);

            //Get Foreign Bank Adjust Account
            DOFinAccountGL glAdjust =
                bankRecVM.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(cbBankAcct.AccountID);

            //Get Foreign Bank Adjust Journal (if applicable)
            List<DOFinJournal> fxJournal =
                bankRecVM.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(glAdjust.AccountID, dt.AddDays(-1), dt.AddDays(1), true);

            //Get TaxDetails
            List<DOFinTaxDetail> taxDetails =
                bankRecVM.CurrentClientHelper.ClientFinancial.GetTaxDetails(dt.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();
                

            //Checks
            if (postedCB[0].Credit != 1000.00)
            {
                // Index 0 is taken to be the line just posted, since the current statement is read
                // straight after posting.
                Assert.Fail("Bank Statement Line Credit: {0}  Expected 1000.00", postedCB[0].Credit);
            }
            if(postedCB[0].EnteredExchangeRate != 0.83333)
            {
                Assert.Fail("Bank Statement Line Entered ExchangeRate: {0}  Expected 0.83333", postedCB[0].EnteredExchangeRate);
            }
            // The stored rate is the inverse of the entered 0.83333, and it is compared with exact
            // double equality.
            if (postedCB[0].ExchangeRate != 1.200005)
            {
                Assert.Fail("Bank Statement Line ExchangeRate: {0}  Expected 1.200005", postedCB[0].ExchangeRate);
            }
            // The bank side holds the original 1000 in the account's own currency.
            if (bankJournal[0].Debit != 1000.00)
            {
                Assert.Fail("Bank Journal: {0}  Expected 1000.00", bankJournal[0].Debit);
            }
            // The sales side holds the converted 1200.00.
            if (salesJournal[0].Credit != 1200.00)
            {
                Assert.Fail("Sales Account Journal: {0}  Expected 1200.00", salesJournal[0].Credit);
            }
            // The count is checked first so that an empty result gives a readable failure instead
            // of an index exception on the next check.
            if (fxJournal.Count == 0)
            {
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            }
            // The adjustment is the gap between the converted and the original amounts: 1200 −
            // 1000 = 200.
            if (fxJournal[0].Debit != 200.00)
            {
                Assert.Fail("Foreign Bank Journal Adjustment: {0}  Expected 200.00", fxJournal[0].Debit);
            }


            //TaxDetail Check
            if (taxDetails.Count != 1)
            {
                // Exactly one tax detail row should come from a single posted line.
                Assert.Fail("TaxDetail table Count: {0}  Expected 1", taxDetails.Count);
            }
            // The tax total uses the converted amount, 1200, not the 1000 AUD.
            if (taxDetails[0].TotalAmount != 1200.00)
            {
                Assert.Fail("TaxDetail Total Amount: {0}  Expected 1200.00", taxDetails[0].TotalAmount);
            }
            // An exempt group yields no tax.
            if(taxDetails[0].TaxAmount != 0.00)
            {
                Assert.Fail("TaxDetail Tax Amount: {0}  Expected 0.00", taxDetails[0].TaxAmount);
            }

            //Pass Test
            Assert.IsTrue(true);
        }
    }
}
