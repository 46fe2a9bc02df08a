/*
 * Tests foreign-currency revaluation and bank account number validation by driving view models
 * against the client financial layer. Both revaluation tests start from
 * CashbookMain_Tests.BaseToForeignCurrencyPostStatementLineDebit_Helper, which posts a statement
 * line to a foreign-currency account. They then move the AUD rate to 0.86, queue a Yes answer on
 * the test message box service and run PerformRevaluationCommand. Each checks the outcome through
 * account balances read with year argument 0 at DateTime.Now. The validation tests pass a
 * hyphenated number string and an integer to ValidateBankAccountNumber and assert the boolean
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.ViewModels;
using Mellelix.BFProxy;
using Mellelix.Tests.Bases;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Financials_Tests
{
    [TestClass]
    public class FinancialsMain_Tests : TestBase
    {
        [TestInitialize()]
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Measures revaluation as the change in the combined balance of account 9173 and its local
        /// GL child, reading both balances before and after the rate change and revaluation.
        /// </summary>
        [TestMethod()]
        [TestCategory("FinancialForeignCurrencyTest")]
        public void PerformForeignCurrencyRevaluation()
        {
            DOFinAccountGL foreignAccount, localAccount;

            // Buy $1001 at 1.46
            CbBankRecViewModel cbBankRecViewModel = new CbBankRecViewModel();
            // The helper requires this out argument, but its value is not used here.
            DateTime removeableDate;  //cause I lazy and wanted to reuse the code
            // The foreignAccount this fills is replaced below by a fresh lookup on code 9173.
            CashbookMain_Tests.BaseToForeignCurrencyPostStatementLineDebit_Helper(cbBankRecViewModel, out removeableDate, out foreignAccount);

            //Select...if we don't someone else might later on.
            List<DOFinAccountGL> glAccounts = MainVM.CurrentClientHelper.ClientFinancial.GetGLAccounts();
            // SingleOrDefault gives null when no account has code 9173, and the next line would
            // then throw on foreignAccount.AccountID; more than one match throws
            // InvalidOperationException.
            foreignAccount = glAccounts.SingleOrDefault(x => x.AccountCode == "9173");
            //And take the localAccount from it.
            localAccount = glAccounts.SingleOrDefault(x => x.ForeignCurrencyParentID == foreignAccount.AccountID && x.FinObjectTypeID == FinancialObjectType.Gl);

            //This is the amount in the account NOW of FCU
            DOFinAccountBalance foreignAccountBalanceBefore = MainVM.CurrentClientHelper.ClientFinancial.GetAccountBalanceByYear(foreignAccount.AccountID, 0, DateTime.Now);
            // The same arguments (0, DateTime.Now) are used for the after-balances, so the two
            // readings can be compared.
            DOFinAccountBalance localAccountBalanceBefore = MainVM.CurrentClientHelper.ClientFinancial.GetAccountBalanceByYear(localAccount.AccountID, 0, DateTime.Now);

            //Fool with the currency rates now.
            DOCurrency audCurrency = MainVM.CurrentClientHelper.ClientFinancial.GetCurrencies(true).SingleOrDefault(x => x.ShortCode == "AUD");
            // The latest AUD rate available as of now is passed to the edit view model with 0.86,
            // and OKCommand is executed, so the revaluation runs against a rate other than the one
            // in effect at posting time.
            DOCurrencyRate currencyToEdit = MainVM.CurrentClientHelper.ClientFinancial.GetCurrencyRateLatestAvailable(audCurrency.CurrencyID, DateTime.Now);
            EditCurrencyRateViewModel editCurrencyRateViewModel = new EditCurrencyRateViewModel()
            {
                CurrencyRate = currencyToEdit,
                ExchangeRate = 0.86
            };
            editCurrencyRateViewModel.OKCommand.Execute(true);

            //Okay now we do the revaluation.
            FinForeignCurrencyRevaluationViewModel foreignCurrencyRevaluationViewModel = new FinForeignCurrencyRevaluationViewModel();      
            
            //Setup messagebox service to not appear when PerformRevaluationCommand gets executed.
            (InfViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            // Dating the revaluation now puts both the posting and the edited rate on or before
            // the revaluation date.
            foreignCurrencyRevaluationViewModel.RevaluationDate = DateTime.Now;
            foreignCurrencyRevaluationViewModel.PerformRevaluationCommand.Execute(true);
            DOFinAccountBalance foreignAccountBalanceAfter = MainVM.CurrentClientHelper.ClientFinancial.GetAccountBalanceByYear(foreignAccount.AccountID, 0, DateTime.Now);
            DOFinAccountBalance localAccountBalanceAfter = MainVM.CurrentClientHelper.ClientFinancial.GetAccountBalanceByYear(localAccount.AccountID, 0, DateTime.Now);
            // Totals are cast to decimal so that the difference compares exactly with the 127.88M
            // literal.
            decimal totalBefore = (decimal)foreignAccountBalanceBefore.Total + (decimal)localAccountBalanceBefore.Total;
            decimal totalAfter = (decimal)foreignAccountBalanceAfter.Total + (decimal)localAccountBalanceAfter.Total;
            // Passes only when the combined balance is lower after revaluation by exactly 127.88.
            Assert.AreEqual(127.88M, totalBefore - totalAfter);
        }

        /// <summary>
        /// Unlike the first test, the rate is added through AddEditCurrencyViewModel and
        /// RevaluationDate is left at its default, and the result is read from the gain/loss
        /// account.
        /// </summary>
        [TestMethod()]
        [TestCategory("FinancialForeignCurrencyTest")]
        public void PerformForeignCurrencyRevaluation_DefaultDate_TodaysRateCounts()
        {
            DOFinAccountGL foreignAccount;
            DateTime testDate;
            // testDate is a required out argument and is not used afterwards.
            CashbookMain_Tests.BaseToForeignCurrencyPostStatementLineDebit_Helper(new CbBankRecViewModel(), out testDate, out foreignAccount);

            // A rate entered today carries the time it was entered; the screen's default date is today with no time.
            AddEditCurrencyViewModel addEditCurrencyViewModel = new AddEditCurrencyViewModel() { IsTestMode = true, ExchangeRate = 0.86 };
            // Single throws unless exactly one currency has short code AUD.
            addEditCurrencyViewModel.SelectedCurrency = addEditCurrencyViewModel.Currencies.Single(x => x.ShortCode == "AUD");
            addEditCurrencyViewModel.OKCommand.Execute(true);

            (InfViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
            // No RevaluationDate is set, so the view model's default date is used.
            new FinForeignCurrencyRevaluationViewModel().PerformRevaluationCommand.Execute(true);

            // The same loss as a revaluation at the current time: today's rate and today's postings count.
            DOFinAccountGL gainLossAccount = MainVM.CurrentClientHelper.ClientFinancial.GetGLAccountByCode("1960");
            // Account 1960 must hold 127.88, the same amount the first test expects the two
            // currency accounts to lose together.
            Assert.AreEqual(127.88, MainVM.CurrentClientHelper.ClientFinancial.GetAccountBalanceByYear(gainLossAccount.AccountID, 0, DateTime.Now).Total);
        }

        /// <summary>
        /// Each validation test creates a FinAccountViewModel only to reach
        /// CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber.
        /// </summary>
        [TestMethod()]
        public void ValidateAUSBankAccountNumber_Valid_Basic()
        {
            FinAccountViewModel finAccountViewModel = new FinAccountViewModel();
            string bsb = "012-003-006838988-";
            int accountNumber = 13;
            bool result = finAccountViewModel.CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber(bsb,accountNumber);
            Assert.IsTrue(result);
        }

        [TestMethod()]
        public void ValidateBankAccountNumber_NotValid_Basic()
        {
            FinAccountViewModel finAccountViewModel = new FinAccountViewModel();
            // An empty string with 0 must be rejected.
            string bsb = string.Empty;
            int accountNumber = 0;
            bool result = finAccountViewModel.CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber(bsb, accountNumber);
            Assert.IsFalse(result);
        }

        [TestMethod()]
        public void ValidateNZBankAccountNumber_AlgorithmA_Valid()
        {
            FinAccountViewModel finAccountViewModel = new FinAccountViewModel();
            // The three NZ tests share the integer 149 and differ only in the string, grouped
            // 2-3-7-2 here and 2-4-7-3 in the next two.
            string bsb = "01-902-0068389-00";
            int accountNumber = 149 ;
            bool result = finAccountViewModel.CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber(bsb, accountNumber);
            Assert.IsTrue(result);
        }

        [TestMethod()]
        public void ValidateNZBankAccountNumber_AlgorithmD_Valid()
        {
            FinAccountViewModel finAccountViewModel = new FinAccountViewModel();
            string bsb = "08-6523-1954512-001";
            int accountNumber = 149 ;
            bool result = finAccountViewModel.CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber(bsb, accountNumber);
            Assert.IsTrue(result);
        }

        [TestMethod()]
        public void ValidateNZBankAccountNumber_AlgorithmG_Valid()
        {
            FinAccountViewModel finAccountViewModel = new FinAccountViewModel();
            string bsb = "26-2600-0320871-032";
            int accountNumber = 149 ;
            bool result = finAccountViewModel.CurrentClientHelper.ClientFinancial.ValidateBankAccountNumber(bsb, accountNumber);
            Assert.IsTrue(result);
        }
    }

}
