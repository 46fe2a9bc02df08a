using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>Currencies, their rates, foreign-currency bank accounts and their revaluation.</summary>
    public partial class ClientFinancial
    {
        /// <summary>Every ISO currency, or only those the client has set up.</summary>
        public List<DOCurrency> GetCurrencies(bool activeOnly)
        {
            return helper.Store.Query<DOCurrency>(x => x.IsActive || !activeOnly);
        }

        public DOCurrencyRate CreateCurrencyRate(DOCurrency currency, DateTime rateDate, double exchangeRate)
        {
            return new DOCurrencyRate { CurrencyID = currency.CurrencyID, RateDate = rateDate, ExchangeRate = exchangeRate };
        }

        /// <summary>Sets the currency up (or updates it) with a new rate.</summary>
        public void SaveCurrency(DOCurrency currency, DOCurrencyRate rate)
        {
            currency.IsActive = true;
            helper.Store.Update(currency);
            rate.CurrencyID = currency.CurrencyID;
            helper.Store.Insert(rate);
        }

        public void SaveCurrencyRate(DOCurrencyRate rate)
        {
            helper.Store.Update(rate);
        }

        /// <summary>The currency's last rate dated on or before the date; a date means its whole day.</summary>
        public DOCurrencyRate GetCurrencyRateLatestAvailable(int currencyID, DateTime date)
        {
            return helper.Store.Query<DOCurrencyRate>(x => x.CurrencyID == currencyID && x.RateDate < date.Date.AddDays(1)).OrderBy(x => x.RateDate).LastOrDefault();
        }

        public bool IsForeignCurrency(DOFinAccountGL account)
        {
            DOCurrency currency = helper.Store.Find<DOCurrency>(account.CurrencyID);
            return currency != null && !currency.IsHomeCurrency;
        }

        /// <summary>The exchange adjustment account of a foreign-currency bank account.</summary>
        public DOFinAccountGL GetGLForeignCurrencyAdjustAccount(int bankAccountID)
        {
            return helper.Store.Query<DOFinAccountGL>(x => x.ForeignCurrencyParentID == bankAccountID).SingleOrDefault();
        }

        /// <summary>
        /// Brings the home value of every foreign-currency bank account (its balance plus its exchange adjustment
        /// account's) to its balance at the currency's rate on the date; the difference is a gain or loss on the currency.
        /// </summary>
        public void PerformForeignCurrencyRevaluation(DateTime revaluationDate)
        {
            List<DOFinJournal> journals = new List<DOFinJournal>();
            foreach (DOFinAccountGL adjustAccount in helper.Store.Query<DOFinAccountGL>(x => x.ForeignCurrencyParentID != 0))
            {
                DOFinAccountGL bankAccount = helper.Store.Find<DOFinAccountGL>(adjustAccount.ForeignCurrencyParentID);
                DOCurrency currency = helper.Store.Find<DOCurrency>(bankAccount.CurrencyID);
                double balance = GetAccountBalanceByYear(bankAccount.AccountID, 0, revaluationDate).Total;
                double homeValue = Math.Round(balance + GetAccountBalanceByYear(adjustAccount.AccountID, 0, revaluationDate).Total, 2);
                double difference = Math.Round(balance / GetCurrencyRateLatestAvailable(currency.CurrencyID, revaluationDate).ExchangeRate - homeValue, 2);
                AddJournal(journals, adjustAccount.AccountID, Math.Abs(difference), difference > 0);
                AddJournal(journals, currency.RealisedGainLossAccountID, Math.Abs(difference), difference < 0);
            }
            PostJournals(journals);
        }
    }
}
