/*
 * Edits the journals of one batch through a filtered view that hides journals flagged deleted.
 * Setting the batch builds a new view, and SelectedJournal moves that view's current item, so the
 * batch has to be set before a journal is selected. Each command changes the list or a flag,
 * refreshes the view, and only then sets the selection, so the view contains the item it is told
 * to move to.
 */
using System.Windows.Input;
using Cinch;
using Mellelix.CommonUtilities.Collections.ObjectModel;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>Adds, deletes and duplicates the journals of a batch; the view shows those not deleted.</summary>
    public class FinJournalBatchAddEditViewModel : InfValidatingViewModelBase
    {
        private DOFinJournalBatch currentJournalBatch;
        private DOFinJournal selectedJournal;

        public FinJournalBatchAddEditViewModel()
        {
            NewJournalCommand = new SimpleCommand(x => NewJournal(), x => CurrentJournalBatch != null);
            DeleteJournalCommand = new SimpleCommand(x => DeleteJournal(), x => SelectedJournal != null);
            DuplicateJournalCommand = new SimpleCommand(x => DuplicateJournal(), x => SelectedJournal != null);
        }

        public DOFinJournalBatch CurrentJournalBatch
        {
            get { return currentJournalBatch; }
            set
            {
                currentJournalBatch = value;
                // The view is built over the batch's own list, so the commands below change that
                // list directly and then call Refresh.
                JournalsCollectionView = new FilteredCollectionView<DOFinJournal>(value.Journals, x => !x.IsDeleted);
                NotifyPropertyChanged(nameof(JournalsCollectionView));
            }
        }

        public FilteredCollectionView<DOFinJournal> JournalsCollectionView { get; private set; }

        /// <summary>The selected journal, which is also the view's current item.</summary>
        public DOFinJournal SelectedJournal
        {
            get { return selectedJournal; }
            set
            {
                selectedJournal = value;
                JournalsCollectionView.MoveCurrentTo(value);
                NotifyPropertyChanged(nameof(SelectedJournal));
            }
        }

        public ICommand NewJournalCommand { get; }

        public ICommand DeleteJournalCommand { get; }

        public ICommand DuplicateJournalCommand { get; }

        private void NewJournal()
        {
            DOFinJournal journal = new DOFinJournal();
            CurrentJournalBatch.Journals.Add(journal);
            JournalsCollectionView.Refresh();
            SelectedJournal = journal;
        }

        /// <summary>An unsaved journal leaves the batch; a saved one is marked deleted.</summary>
        private void DeleteJournal()
        {
            if (_messageBoxService.ShowYesNo("Are you sure you want to delete the selected journal?") != CustomDialogResults.Yes)
                return;
            // An ID of 0 marks a journal never saved, so it is simply removed. A saved journal
            // stays in the list with its deleted flag set.
            if (SelectedJournal.JournalID == 0)
                CurrentJournalBatch.Journals.Remove(SelectedJournal);
            else
                SelectedJournal.IsDeleted = true;
            JournalsCollectionView.Refresh();
            // The deleted journal has left the view, so the selection is cleared.
            SelectedJournal = null;
        }

        /// <summary>Puts an unsaved copy of the selected journal straight after it, and selects the copy.</summary>
        private void DuplicateJournal()
        {
            DOFinJournal journal = (DOFinJournal)SelectedJournal.Clone();
            // With its ID reset the copy counts as unsaved, so deleting it removes it outright.
            journal.JournalID = 0;
            // The index comes from the full list, hidden journals included, so a journal at index
            // 2 gets its copy at 3.
            CurrentJournalBatch.Journals.Insert(CurrentJournalBatch.Journals.IndexOf(SelectedJournal) + 1, journal);
            JournalsCollectionView.Refresh();
            SelectedJournal = journal;
        }
    }
}
