/*
 * Posts a 750 debit at exchange rate 0.75 on the AUD bank account 9173 against account 9170, then
 * re-reads the database to check the statement lines, journals, currency adjustment and tax detail
 * that the posting produced. Before posting it creates any missing fixtures: the gain/loss account
 * 1960, the AUD currency and the bank account 9173, so the test can run against a database that
 * already holds them. Setup and posting go through the view model's commands and the
 * ClientFinancial helper. The results are read back through that same helper.
 */
using Mellelix.CommonUtilities;
using Mellelix.ViewModels;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using Mellelix.Tests.Bases;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using Cinch;

namespace Mellelix.Tests.Financials_Tests
{
    /// <summary>
    /// CashbookMain Unit Tests
    /// </summary>
    public partial class CashbookMain_Tests : TestBase
    {
        #region Invoice Match Payment Tests

        /// <summary>
        /// Foreign To Base Currency Save Statement Line Debit - Valid
        /// </summary>
        [TestMethod]
        [TestCategory("Cashbook")]
        public void ForeignToBaseCurrencySaveStatementLineDebit_Valid()
        {
            // Get test view model
            CbBankRecViewModel vmCbStatement = new CbBankRecViewModel();
            // The view model must be initialised before its CurrentClientHelper and settings
            // context are used below.
            vmCbStatement.InitializeViewModel();

            ((TestMessageBoxService)InfEditableValidatingViewModelBase._messageBoxService).ShowOkCancelResponders.Enqueue(() =>
                                                                    CustomDialogResults.OK);

            // Realised Gains/Losses
            List<DOFinAccountGL> glAccounts = vmCbStatement.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            // SingleOrDefault throws if more than one account has code 1960. A null result means
            // the account must be created.
            var account = glAccounts.SingleOrDefault(x => x.AccountCode == "1960");
            if (account == null)
            {
                // The new gain/loss account is saved immediately so that the currency setup below
                // can look it up by code.
                account = vmCbStatement.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                account.AccountCode = "1960";
                account.Name = @"Realised Gain/Loss";
                vmCbStatement.CurrentClientHelper.ClientFinancial.SaveGLAccount(account);
            }

            // Set multicurrency setting active
            vmCbStatement.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
            // Multicurrency is switched on and saved before the currency and the foreign bank
            // account are created and posted.
            vmCbStatement.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(vmCbStatement.CurrentApplicationSettingContext);

            // Add foreign currency
            DOCurrency currency = vmCbStatement.CurrentClientHelper.ClientFinancial.GetCurrencies(true).
                                                                                SingleOrDefault(x => x.ShortCode == "AUD");
            // AUD is added through the currency dialog's view model only when the client's
            // currency list does not already contain it.
            if (currency == null)
            {
                AddEditCurrencyViewModel dlg = new AddEditCurrencyViewModel();

                // Test mode is set on the dialog before it is driven through its properties and OK
                // command.
                dlg.IsTestMode = true;
                // The currency object comes from the dialog's own Currencies list, so the AUD
                // entry must exist there.
                currency = dlg.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
                dlg.SelectedCurrency = currency;
                // This links the currency to the 1960 gain/loss account ensured above, fetched
                // again by code through the dialog's helper.
                dlg.SelectedCurrency.RealisedGainLossAccount = dlg.CurrentClientHelper.ClientFinancial.GetGLAccountByCode(account.AccountCode);
                dlg.SelectedCurrency.RealisedGainLossAccountID = dlg.SelectedCurrency.RealisedGainLossAccount.AccountID;
                // The rate 0.75 is entered as the dialog's manual rate and also as a currency rate
                // dated now. This matches the 0.75 used on the statement line.
                dlg.ExchangeRate = 0.75;
                dlg.IsManualRate = true;
                dlg.CurrencyRate = dlg.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(dlg.SelectedCurrency, DateTime.Now, 0.75);
                Thread.Sleep(1000);
                // OK saves the currency, and the close request then dismisses the dialog.
                dlg.OKCommand.Execute(true);
                dlg.RaiseCloseRequest(false);
                dlg = null;
            }

            // Bank Account
            vmCbStatement.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            // The lookup searches glAccounts, the list read before the gain/loss account step, not
            // the result of the call above.
            DOFinAccountGL glBankAccount = glAccounts.SingleOrDefault(x => x.AccountCode == "9173");
            if (glBankAccount == null)
            {
                // The new GL account is tied to the AUD currency, which makes 9173 the
                // foreign-currency bank account.
                glBankAccount = vmCbStatement.CurrentClientHelper.ClientFinancial.CreateGLAccount();
                glBankAccount.AccountCode = "9173";
                glBankAccount.Name = "Aussie Bank";
                glBankAccount.Currency = currency;
                glBankAccount.CurrencyID = currency.CurrencyID;
                glBankAccount.Version = 0;
                glBankAccount.SortNumber = 128;

                // The bank record and the GL account reference each other, and both are saved
                // together through SaveGLAccount.
                DOFinAccountBank dbBankAccount = vmCbStatement.CurrentClientHelper.ClientFinancial.CreateBankAccount();
                dbBankAccount.BankAccountNumber = "033-088-123456";
                // FirstOrDefault leaves Country null if no country is named Australia, and the
                // next line then reads its CountryID.
                dbBankAccount.Country = vmCbStatement.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
                dbBankAccount.CountryID = dbBankAccount.Country.CountryID;
                dbBankAccount.NextChequeNumber = 1;
                dbBankAccount.OpeningBankRecBal = 0;
                dbBankAccount.GLAccount = glBankAccount;
                dbBankAccount.Version = 0;
                glBankAccount.BankAccount = dbBankAccount;
                vmCbStatement.CurrentClientHelper.ClientFinancial.SaveGLAccount(glBankAccount);

                // The chart is fetched again after saving, before the view model reloads its bank
                // accounts.
                vmCbStatement.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
            }

            // Get data again, after saving new Bank Account
            vmCbStatement.GetAllBankAccountsFromDatabase();

            // Select Main Account
            vmCbStatement.SelectedBankAccount = vmCbStatement.BankAccounts.Last(x => x.AccountCode == "9173");

            // Add Statement Line
            vmCbStatement.AddNewLineCommand.Execute(true);
            // AddNewLineCommand appends the new line, so the last entry in StatementLinesSource is
            // the one to fill in.
            vmCbStatement.SelectedStatementLine = vmCbStatement.StatementLinesSource.Last();

            DateTime transDate = DateTime.Now;

            // Set data
            List<DOFinTaxGroup> taxGroups = vmCbStatement.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);
            // The tax group is picked by a name containing "Exempt". Together with TaxMode Exempt,
            // this leads to the expected tax amount of 0.
            DOFinTaxGroup taxGroupExempt = taxGroups.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
            vmCbStatement.SelectedStatementLine.Code = vmCbStatement.BankAccounts[0].AccountCode;
            vmCbStatement.SelectedStatementLine.Payee = @"Unit Test Foreign Exchange";
            // 750 in the bank account's currency at rate 0.75 converts to 750 / 0.75 = 1000 on the
            // other side of the posting.
            vmCbStatement.SelectedStatementLine.Debit = 750;
            vmCbStatement.SelectedStatementLine.ExchangeRateUser = 0.75;
            vmCbStatement.SelectedStatementLine.Description = @"UnitTest";
            // First throws if account 9170 is not among the view model's bank accounts.
            DOFinAccountGL account1 = vmCbStatement.BankAccounts.First(x => x.AccountCode == "9170");
            vmCbStatement.SelectedStatementLine.TransactionGLAccount = account1;
            vmCbStatement.SelectedStatementLine.TransactionGLAccountID = account1.AccountID;
            vmCbStatement.SelectedStatementLine.TaxGroupID = taxGroupExempt.TaxGroupID;
            vmCbStatement.SelectedStatementLine.TransactionDate = transDate;
            vmCbStatement.SelectedStatementLine.TaxMode = TaxModeType.Exempt;
            vmCbStatement.SelectedStatementLine.IsReconciled = false;
            vmCbStatement.SelectedStatementLine.IsPosted = false;

            // Post Transaction
            int taxDetailsBefore = vmCbStatement.CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.AddDays(1)).Count;
            // Posting runs on the statement lines held by the view model, including the one filled
            // in above.
            vmCbStatement.PostStatementCommand.Execute(true);


            // Retrieve Data again
            List<DOFinBankStatementTran> statementList = vmCbStatement.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(vmCbStatement.SelectedBankAccount);
            // The counterpart account 9170 gets its own statement line, which is expected to be a
            // credit of 1000.
            List<DOFinBankStatementTran> statementListForeign = vmCbStatement.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(account1);

            // The journal search window runs from one day before to one day after the transaction
            // date, so it covers the posting made just now.
            List<DOFinJournal> journalList = vmCbStatement.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(vmCbStatement.SelectedBankAccount.AccountID,
                                                                        transDate.AddDays(-1), transDate.AddDays(1), true);
            // Account 9170's journal is expected to show a debit of 1000, the converted amount.
            List<DOFinJournal> journalListForeign = vmCbStatement.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(account1.AccountID,
                                                                        transDate.AddDays(-1), transDate.AddDays(1), true);
            // The adjustment account is the foreign currency adjust account looked up for bank
            // account 9173.
            DOFinAccountGL accountFCA = vmCbStatement.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(vmCbStatement.SelectedBankAccount.AccountID);
            // The adjustment journal is expected to credit 250, the gap between 1000 and 750.
            List<DOFinJournal> journalList2 = vmCbStatement.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(accountFCA.AccountID,
                                                                        transDate.AddDays(-1), transDate.AddDays(1), true);
            // Ordering by TaxDetailID and skipping the count taken before posting keeps only the
            // rows beyond that count. These are expected to be the rows this posting added.
            List<DOFinTaxDetail> taxDetailList = vmCbStatement.
                CurrentClientHelper.ClientFinancial.GetTaxDetails(transDate.AddDays(1)).OrderBy(x => x.TaxDetailID).Skip(taxDetailsBefore).ToList();

            // Bank Statement Line 1
            if (statementList[0].Debit != 750.00)
                Assert.Fail(string.Format("Bank Statement Line 1 Debit: {0}  Expected 750.00", statementList[0].Debit));
            // The entered rate is rounded to 2 decimals before comparing, so for example 0.7499
            // passes as 0.75.
            if (Math.Round((statementList[0].EnteredExchangeRate), 2) != 0.75)
                Assert.Fail(string.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.75", statementList[0].ExchangeRate));

            // Bank Statement Line 2
            if (statementListForeign[0].Credit != 1000.00)
                Assert.Fail(string.Format("Bank Statement Line 2 Credit: {0}  Expected 1000.00", statementListForeign[0].Credit));

            // Bank Journal
            if (journalList[0].Credit != 750.00)
                Assert.Fail(string.Format("Bank Journal: {0}  Expected 750.00", journalList[0].Credit));
            // Foreign Bank Journal
            if (journalListForeign[0].Debit != 1000.00)
                Assert.Fail(string.Format("Foreign Bank Journal: {0}  Expected 1000.00", journalListForeign[0].Debit));

            // Foreign Bank Journal
            if (journalList2.Count == 0)
                Assert.Fail("No Foreign Bank Journal Adjustment entry found.");
            else if (journalList2[0].Credit != 250.00)
                Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 250.00", journalList2[0].Credit));


            // Exactly one tax detail row is expected from a single exempt statement line.
            if (taxDetailList.Count != 1)
                Assert.Fail(string.Format("TaxDetail table Count: {0}  Expected 1", taxDetailList.Count));
            // The tax total is expected to be the converted amount, 750 / 0.75 = 1000.
            if (taxDetailList[0].TotalAmount != 1000.00)
                Assert.Fail(string.Format("TaxDetail Total Amount: {0}  Expected 1000.00", taxDetailList[0].TotalAmount));
            if (taxDetailList[0].TaxAmount != 0.00)
                Assert.Fail(string.Format("TaxDetail Tax Amount: {0}  Expected 0.00", taxDetailList[0].TaxAmount));

            // Reaching this line means none of the Assert.Fail branches above was taken.
            Assert.IsTrue(true);
        }
        #endregion
    }
}
