using System;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>One posted (or batched) line against a GL account.</summary>
    public partial class DOFinJournal : DOBase
    {
        [Key]
        public int JournalID { get; set; }
        public int AccountID { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }

        /// <summary>The number shared by every line of one posting.</summary>
        public int AuditNum { get; set; }
        public DateTime DatePosted { get; set; }
    }
}
