using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>GL accounts and the posting of journals made elsewhere (customer invoices).</summary>
    public partial class ClientFinancial
    {
        public DOFinAccountGL CreateGLAccount()
        {
            return new DOFinAccountGL();
        }

        /// <summary>Stores the account (new or existing); a new one gets its AccountID. Codes are unique.</summary>
        public DOFinAccountGL SaveGLAccount(DOFinAccountGL account)
        {
            if (String.IsNullOrWhiteSpace(account.AccountCode))
                throw new ValidationException("The account needs a code.");
            if (helper.Store.Query<DOFinAccountGL>(x => x.AccountID != account.AccountID && x.AccountCode == account.AccountCode).Any())
                throw new ValidationException("The account code " + account.AccountCode + " is used by another account.");
            if (helper.Store.Find<DOFinAccountGL>(account.AccountID) == null)
                return helper.Store.Insert(account);
            return helper.Store.Update(account);
        }

        /// <summary>Posts the journals as one posting, under a new audit number; returns the number.</summary>
        public int PostJournals(List<DOFinJournal> journals)
        {
            int auditNum = GetNextAuditNumber();
            DateTime now = DateTime.Now;
            foreach (DOFinJournal journal in journals)
            {
                journal.AuditNum = auditNum;
                journal.DatePosted = now;
                helper.Store.Insert(journal);
            }
            return auditNum;
        }
    }
}
