using System.Collections.ObjectModel;

namespace Mellelix.DataObjects.Financials
{
    /// <summary>Journals entered together and posted as one.</summary>
    public partial class DOFinJournalBatch : DOBase
    {
        [Key]
        public int JournalBatchID { get; set; }
        public ObservableCollection<DOFinJournal> Journals { get; set; }
    }
}
