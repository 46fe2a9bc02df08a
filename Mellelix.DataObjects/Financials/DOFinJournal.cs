namespace Mellelix.DataObjects.Financials
{
    /// <summary>One posted (or batched) line against a GL account.</summary>
    public partial class DOFinJournal : DOBase
    {
        public int JournalID { get; set; }
        public int AccountID { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
    }
}
