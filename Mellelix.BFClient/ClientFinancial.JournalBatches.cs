/*
 * Creates journal batches; a new batch gets its journal collection up front, so the collection is
 * never null.
 */
using System.Collections.ObjectModel;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    public partial class ClientFinancial
    {
        public DOFinJournalBatch CreateJournalBatch()
        {
            return new DOFinJournalBatch { Journals = new ObservableCollection<DOFinJournal>() };
        }
    }
}
