using System;
using System.Collections.Generic;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>The posting of journals made elsewhere (customer invoices).</summary>
    public partial class ClientFinancial
    {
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
