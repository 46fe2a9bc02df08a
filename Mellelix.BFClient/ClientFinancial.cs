using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>The financial rules: GL accounts, tax, journals, banking, currencies. Each area adds its own file.</summary>
    public partial class ClientFinancial
    {
        private readonly ClientHelper helper;

        public ClientFinancial(ClientHelper helper)
        {
            this.helper = helper;
        }

        public DOFinAccountGL GetGLAccountByCode(string code)
        {
            return helper.Store.Query<DOFinAccountGL>(x => x.AccountCode == code).SingleOrDefault();
        }

        public List<DOFinAccountGL> GetGLAccounts()
        {
            return helper.Store.Query<DOFinAccountGL>();
        }

        /// <summary>The chart of accounts in code order: the accounts under a parent (0: the top), or the whole chart.</summary>
        public List<DOFinAccountGL> GetGLChartAccountsResult(int parentAccountID, bool includeChildren, bool bankAccountsOnly)
        {
            List<int> banks = helper.Store.Query<DOFinAccountBank>().Select(x => x.AccountID).ToList();
            return helper.Store.Query<DOFinAccountGL>(x => (x.ForeignCurrencyParentID == parentAccountID || includeChildren && parentAccountID == 0)
                                                           && (!bankAccountsOnly || banks.Contains(x.AccountID)))
                .OrderBy(x => x.AccountCode).ToList();
        }

        public DOFinAccountGL CreateGLAccount()
        {
            return new DOFinAccountGL { FinObjectTypeID = FinancialObjectType.Gl };
        }

        /// <summary>
        /// Stores the account and its bank details. A foreign-currency bank account gets its exchange adjustment
        /// account, which makes its balance up to the home-currency value.
        /// </summary>
        public DOFinAccountGL SaveGLAccount(DOFinAccountGL account)
        {
            helper.Store.Save(account);
            DOFinAccountBank bank = account.BankAccount;
            if (bank == null)
                return account;

            bank.AccountID = account.AccountID;
            helper.Store.Save(bank);
            if (IsForeignCurrency(account) && GetGLForeignCurrencyAdjustAccount(account.AccountID) == null)
                helper.Store.Insert(new DOFinAccountGL
                {
                    AccountCode = account.AccountCode + "FX",
                    Name = account.Name + " Exchange Adjustment",
                    ForeignCurrencyParentID = account.AccountID,
                    FinObjectTypeID = FinancialObjectType.Gl
                });
            return account;
        }

        /// <summary>The balance of an account at the end of a date's day, or of that day so many financial years back.</summary>
        public DOFinAccountBalance GetAccountBalanceByYear(int accountID, int yearsBack, DateTime asAt)
        {
            DateTime to = asAt.Date.AddDays(1).AddYears(-yearsBack);
            double total = helper.Store.Query<DOFinJournal>(x => x.AccountID == accountID && x.DatePosted < to).Sum(x => x.Debit - x.Credit);
            return new DOFinAccountBalance { AccountID = accountID, Total = Math.Round(total, 2) };
        }
    }
}
