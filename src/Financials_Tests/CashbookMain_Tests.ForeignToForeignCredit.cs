/*
 * Two cashbook tests drive the bank reconciliation view model end to end against the client
 * helper's financial services. The first enables multi-currency and ensures AUD and USD currencies
 * exist, each with a manual rate. It then ensures an AUD bank account 9173 exists and creates a
 * USD bank account 9174, and posts one statement line that credits the AUD account against the USD
 * account. It then reads back the statements and the account transactions and checks each amount
 * exactly. The second test posts nothing; it asks to close off at a date one day before a new
 * line's transaction date and expects the close-off dialog to refuse to close.
 */
using System;
using System.Linq;
using Cinch;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Financials_Tests
{
  public partial class CashbookMain_Tests : TestBase
  {
    [TestMethod]
    [TestCategory("Cashbook")]
    public void ForeignToForeignCurrencySaveStatementLineCredit_Valid()
    {
      // Initialised first, because its settings, client helper, bank accounts and commands are
      // used by every later step.
      var ovm = new CbBankRecViewModel();
      ovm.InitializeViewModel();

      (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() =>
      {
        return CustomDialogResults.OK;
      });

      // Multi-currency is switched on and saved before any currency or foreign bank account is set
      // up.
      ovm.CurrentApplicationSettingContext.System_MultiCurrencyActive = true;
      ovm.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(ovm.CurrentApplicationSettingContext);

      var acvm = new AddEditCurrencyViewModel() { };
      // SingleOrDefault throws if more than one AUD currency exists; AUD setup with rate 0.75 runs
      // only when none is found, so repeated runs reuse the stored currency and its rate.
      var foreignCurrencyAUD = ovm.CurrentClientHelper.ClientFinancial.GetCurrencies(true).SingleOrDefault(x => x.ShortCode == "AUD");
      if (foreignCurrencyAUD == null)
      {
        acvm.IsTestMode = true;
        foreignCurrencyAUD = acvm.Currencies.FirstOrDefault(x => x.ShortCode == "AUD");
        acvm.SelectedCurrency = foreignCurrencyAUD;
        acvm.SelectedCurrency.RealisedGainLossAccount = acvm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("3925");
        acvm.SelectedCurrency.RealisedGainLossAccountID = acvm.SelectedCurrency.RealisedGainLossAccount.AccountID;
        acvm.ExchangeRate = 0.75;
        acvm.IsManualRate = true;
        acvm.CurrencyRate = acvm.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(acvm.SelectedCurrency, DateTime.Now, acvm.ExchangeRate);
        System.Threading.Thread.Sleep(1000);
        acvm.OKCommand.Execute(true);
      }

      // Unlike AUD, USD setup runs on every call, with a fresh view model and a manual rate of
      // 0.79.
      acvm = new AddEditCurrencyViewModel() { };
      acvm.IsTestMode = true;
      var foreignCurrencyUSD = acvm.Currencies.FirstOrDefault(x => x.ShortCode == "USD");
      acvm.SelectedCurrency = foreignCurrencyUSD;
      acvm.SelectedCurrency.RealisedGainLossAccount = acvm.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("3925");
      acvm.SelectedCurrency.RealisedGainLossAccountID = acvm.SelectedCurrency.RealisedGainLossAccount.AccountID;
      acvm.ExchangeRate = 0.79;
      acvm.IsManualRate = true;
      acvm.CurrencyRate = acvm.CurrentClientHelper.ClientFinancial.CreateCurrencyRate(acvm.SelectedCurrency, DateTime.Now, acvm.ExchangeRate);
      System.Threading.Thread.Sleep(1000);
      acvm.OKCommand.Execute(true);
      acvm.RaiseCloseRequest(false);
      acvm = null;

      var bankAccounts = ovm.CurrentClientHelper.ClientFinancial.GetGLAccounts();

      // The AUD bank GL account 9173 is reused if present; otherwise it is created with a linked
      // Australian bank account and saved through its GL account.
      var aud = bankAccounts.SingleOrDefault(x => x.AccountCode == "9173");

      if (aud == null)
      {
        aud = ovm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
        aud.AccountCode = "9173";
        aud.Name = "Aussie Bank";
        aud.Currency = foreignCurrencyAUD;
        aud.CurrencyID = foreignCurrencyAUD.CurrencyID;
        aud.Version = 0;
        aud.SortNumber = 128.0;

        var fb1 = ovm.CurrentClientHelper.ClientFinancial.CreateBankAccount();
        fb1.BankAccountNumber = "033-088-123456";
        fb1.Country = ovm.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name == "Australia");
        fb1.CountryID = fb1.Country.CountryID;
        fb1.NextChequeNumber = 1;
        fb1.OpeningBankRecBal = 0.0;
        fb1.GLAccount = aud;
        fb1.Version = 0;
        aud.BankAccount = fb1;
        ovm.CurrentClientHelper.ClientFinancial.SaveGLAccount(aud);
        ovm.CurrentClientHelper.ClientFinancial.GetGLChartAccountsResult(0, true, false);
      }

      // The USD bank GL account 9174 is created unconditionally, linked to a bank account whose
      // country name contains "United States".
      var usd = ovm.CurrentClientHelper.ClientFinancial.CreateGLAccount();
      usd.AccountCode = "9174";
      usd.Name = "United States Bank";
      usd.Currency = foreignCurrencyUSD;
      usd.CurrencyID = foreignCurrencyUSD.CurrencyID;
      usd.Version = 0;
      usd.SortNumber = 128.5;

      var fb2 = ovm.CurrentClientHelper.ClientFinancial.CreateBankAccount();
      fb2.BankAccountNumber = "0202020202";
      fb2.Country = ovm.CurrentClientHelper.ClientLookup.GetCountries().FirstOrDefault(x => x.Name.Contains("United States"));
      fb2.CountryID = fb2.Country.CountryID;
      fb2.NextChequeNumber = 1;
      fb2.OpeningBankRecBal = 0.0;
      fb2.GLAccount = usd;
      fb2.Version = 0;
      usd.BankAccount = fb2;
      ovm.CurrentClientHelper.ClientFinancial.SaveGLAccount(usd);


      // Reloads BankAccounts so that account 9174, saved just above, can be found by the lookups
      // that follow.
      ovm.GetAllBankAccountsFromDatabase();

      ovm.SelectedBankAccount = ovm.BankAccounts.FirstOrDefault(x => x.AccountCode == "9173");

      // The command appends a line to StatementLinesSource, and Last() selects that new line for
      // editing.
      ovm.AddNewLineCommand.Execute(true);
      ovm.SelectedStatementLine = ovm.StatementLinesSource.Last();
      DateTime d1 = DateTime.Now;

      ovm.SelectedStatementLine.Code = "9174";
      ovm.SelectedStatementLine.Payee = "Unit Test Foreign Exchange";
      // A credit of 100 in AUD at a user-entered rate of 1.02 gives the 102 (100 × 1.02) expected
      // on the USD side.
      ovm.SelectedStatementLine.Credit = 100.0;
      ovm.SelectedStatementLine.ExchangeRateUser = 1.02;
      ovm.SelectedStatementLine.Description = "Foreign 2 Foreign Unit Test";

      var tgList = ovm.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);

      // FirstOrDefault returns null when no tax group name contains "Exempt", and the next line
      // would then throw.
      var tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
      ovm.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;

      var accountCredit = ovm.BankAccounts.FirstOrDefault(x => x.AccountCode == "9174");

      ovm.SelectedStatementLine.TransactionGLAccountID = accountCredit.AccountID;
      ovm.SelectedStatementLine.TransactionDate = d1;
      ovm.SelectedStatementLine.Code = "9173";

      ovm.SelectedStatementLine.TaxMode = CommonUtilities.TaxModeType.TaxExclusive;
      ovm.SelectedStatementLine.IsReconciled = false;
      ovm.SelectedStatementLine.IsPosted = false;

      // Posting must come after every field of the line is set; all reads below query what this
      // command stored.
      ovm.PostStatementCommand.Execute(true);

      var bankstatement = ovm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(ovm.SelectedBankAccount);
      var bankstatementUSD = ovm.CurrentClientHelper.ClientFinancial.GetBankStatementCurrent(accountCredit);

      // The query window runs from one day before d1 to one day after, so it takes in this run's
      // postings.
      var transactions = ovm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(ovm.SelectedBankAccount.AccountID, d1.AddDays(-1), d1.AddDays(1), true);

      // Finds the foreign currency adjustment account of each bank account, where the base
      // currency difference for that side is expected.
      var audFX = ovm.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(ovm.BankAccounts.FirstOrDefault(x => x.AccountCode == "9173").AccountID);
      var financialJournalsAud = ovm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(audFX.AccountID, d1.AddDays(-1), d1.AddDays(1), true);

      var financialJournalsNotAud = ovm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(accountCredit.AccountID, d1.AddDays(-1), d1.AddDays(1), true);

      var usdFX = ovm.CurrentClientHelper.ClientFinancial.GetGLForeignCurrencyAdjustAccount(ovm.BankAccounts.FirstOrDefault(x => x.AccountCode == "9174").AccountID);
      var financialJournalsUsd = ovm.CurrentClientHelper.ClientFinancial.GetAccountTransactionsByDatePosted(usdFX.AccountID, d1.AddDays(-1), d1.AddDays(1), true);

      // The checks compare doubles exactly and index [0] or [1], so each result set must already
      // hold that many rows.
      if (bankstatement[0].Credit != 100.0)
      {
        Assert.Fail(string.Format("Bank Statement Line 1 Debit: {0}  Expected 100.00", bankstatement[0].Credit));
      }

      // The statement keeps both the currency rate (0.75, rounded to two places) and the rate
      // typed on the line (1.02).
      if (Math.Round(bankstatement[0].ExchangeRate, 2) != 0.75)
      {
        Assert.Fail(string.Format("Bank Statement Line 2 ExchangeRate: {0}  Expected 0.75", Math.Round(bankstatement[0].ExchangeRate, 2)));
      }
      if (Math.Round(bankstatement[0].EnteredExchangeRate, 2) != 1.02)
      {
        Assert.Fail(string.Format("Bank Statement Line 2 EnteredExchangeRate: {0}  Expected 1.02", Math.Round(bankstatement[0].EnteredExchangeRate, 2)));
      }

      if (bankstatementUSD[0].Debit != 102.0)
      {
        Assert.Fail(string.Format("Bank Statement Line 2 Credit: {0}  Expected 102.00", bankstatementUSD[0].Debit));
      }

      if (transactions[0].Debit != 100.0)
      {
        Assert.Fail(string.Format("Foreign Bank Journal: {0}  Expected 100.00", transactions[0].Debit));
      }
      // The expected 25 equals 100 × (1 − 0.75), using the AUD rate.
      if (financialJournalsAud[0].Debit != 25.0)
      {
        Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 25.0", financialJournalsAud[0].Debit));
      }
      if (financialJournalsNotAud[0].Credit != 102.0)
      {
        Assert.Fail(string.Format("Foreign Bank Journal 2: {0}  Expected 102.00", financialJournalsNotAud[0].Credit));
      }
      // The expected 21.42 equals 102 × (1 − 0.79), using the USD rate and the converted amount.
      if (financialJournalsUsd[0].Credit != 21.42)
      {
        Assert.Fail(string.Format("Foreign Bank Journal Adjustment: {0}  Expected 21.42", financialJournalsUsd[0].Credit));
      }
      // The second transaction on the AUD bank account is expected to carry a credit of 1.58.
      if (transactions[1].Credit != 1.58)
      {
        Assert.Fail(string.Format("Bank Journal: {0}  Expected 1.58", transactions[1].Credit));
      }

      Assert.IsTrue(true);
    }

    /// <summary>
    /// Checks that a close-off date earlier than the transaction date of an unposted, reconciled
    /// line is rejected.
    /// </summary>
    [TestMethod]
    [TestCategory("Cashbook")]
    public void ClosingDateLessThanTransactionDate_NotValid()
    {
      var cviewM = new CbBankRecViewModel();
      cviewM.InitializeViewModel();

      (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() =>
      {
        return CustomDialogResults.OK;
      });

      cviewM.AddNewLineCommand.Execute(true);
      cviewM.SelectedStatementLine = cviewM.StatementLinesSource.Last();
      DateTime d1 = DateTime.Now;

      // The close-off date is set one day before the line's transaction date, so the two dates are
      // out of order.
      DateTime closeOffDate = DateTime.Now.AddDays(-1);

      cviewM.SelectedStatementLine.Code = "1050";
      cviewM.SelectedStatementLine.Payee = "Unit Test closing date";
      cviewM.SelectedStatementLine.Credit = 100.0;
      cviewM.SelectedStatementLine.Description = "UnitTest";

      var tgList = cviewM.CurrentClientHelper.ClientFinancial.GetTaxGroups(false);

      var tg = tgList.FirstOrDefault(x => x.TaxGroup.Contains("Exempt"));
      cviewM.SelectedStatementLine.TaxGroupID = tg.TaxGroupID;

      var accountCredit = cviewM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1050");

      cviewM.SelectedStatementLine.TransactionGLAccountID = accountCredit.AccountID;
      cviewM.SelectedStatementLine.TransactionDate = d1;

      cviewM.SelectedStatementLine.TaxMode = CommonUtilities.TaxModeType.TaxInclusive;
      // The line is marked reconciled but left unposted, so it falls inside the period being
      // closed.
      cviewM.SelectedStatementLine.IsReconciled = true;
      cviewM.SelectedStatementLine.IsPosted = false;

      // Queued before CloseOffCommand; when the close-off dialog is shown, the responder enters
      // the earlier date and presses OK instead of a user.
      testUIVservice.ShowDialogResultResponders.Enqueue(() =>
      {
        cviewM.edVM.Value.DataValue = closeOffDate;
        cviewM.edVM.OKCommand.Execute(true);
        return true;
      });


      cviewM.CloseOffCommand.Execute(true);

      // CanClose is expected to be false after OK, so the dialog does not accept the earlier
      // close-off date.
      Assert.IsTrue(cviewM.edVM.CanClose.Equals(false));
    }
  }
}
