/*
 * Tests adding, deleting and duplicating journals through FinJournalBatchAddEditViewModel, each on
 * a new batch from CreateJournalBatch. Every test notes the starting journal count and runs
 * commands only when CanExecute allows. After each step it checks both
 * CurrentJournalBatch.Journals and JournalsCollectionView, so the batch list and the view over it
 * are compared. Tests that delete enqueue one Yes answer on the test message box service before
 * each delete. Journals given no JournalID are expected to leave the list on delete, while those
 * given an ID stay in it flagged IsDeleted and only drop out of the view.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.ViewModels;
using Mellelix.CommonUtilities;
using Cinch;
using Mellelix.CommonUtilities.Collections.ObjectModel;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Financials;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests.Financials_Tests
{
    /// <summary>
    /// Test cases for Financials Journal Batches
    /// </summary>
    [TestClass()]
    public class FinancialsJournalBatches_Tests : TestBase
    {
        /// <summary>
        /// Adds nothing to TestBase setup; it only chains to the base so that setup still runs
        /// before each test.
        /// </summary>
        [TestInitialize()]
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Runs NewJournalCommand once on a fresh batch and checks that the batch grew and that the
        /// new journal reached the view.
        /// </summary>
        [TestMethod]
        public void AddNewJournal_Valid_Basic()
        {
            var viewModel = new FinJournalBatchAddEditViewModel();
            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;

            // If CanExecute is false the command is skipped, and the count check below then fails
            // the test rather than anything throwing here.
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                viewModel.NewJournalCommand.Execute(true);
            }

            // Fails only when the count is unchanged; the message gives initialJournalsCount + 1
            // as the expected count.
            if (viewModel.CurrentJournalBatch.Journals.Count == initialJournalsCount)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1}", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + 1);
                
            }

            // Takes the last journal as the new one, so this expects NewJournalCommand to append
            // to the end of Journals.
            if (!viewModel.JournalsCollectionView.Contains(viewModel.CurrentJournalBatch.Journals[viewModel.CurrentJournalBatch.Journals.Count - 1]))
            {
                Assert.Fail("JournalsCollectionView did not contain the newly added journal");
            }
        }

        /// <summary>
        /// Same as the single add but with five executions, then checks the exact count and every
        /// journal in the view.
        /// </summary>
        [TestMethod]
        public void AddNewJournals_Valid_Basic()
        {
            var viewModel = new FinJournalBatchAddEditViewModel();
            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;
            var noOfJournalsToAdd = 5;
            // CanExecute is checked once before the loop, not before each of the five executions.
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                for (int i = 0; i < noOfJournalsToAdd; i++)
                {
                    viewModel.NewJournalCommand.Execute(true);
                }
            }

            // Expects exactly one journal per execution; for example, an empty batch must end with
            // 0 + 5 = 5 journals.
            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1} journals to be added", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + noOfJournalsToAdd);
                
            }

            // Walks every journal, including any the batch held before the adds, and requires each
            // one to be in the view.
            for (int i = 0; i < viewModel.CurrentJournalBatch.Journals.Count; i++)
            {
                if (!viewModel.JournalsCollectionView.Contains(viewModel.CurrentJournalBatch.Journals[i]))
                {
                    Assert.Fail("JournalsCollectionView did not contain the newly added journal");
                }
            }
        }

        /// <summary>
        /// Adds one journal and then deletes it, expecting both the count and the view to return to
        /// their starting state.
        /// </summary>
        [TestMethod]
        public void DeleteJournals_Valid_Basic()
        {
            // One Yes is queued on the Yes/No responders right after construction, so a Yes/No
            // prompt raised by the delete below is answered Yes.
            var viewModel = new FinJournalBatchAddEditViewModel();
            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));

            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;

            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                viewModel.NewJournalCommand.Execute(true);
            }

            if (viewModel.CurrentJournalBatch.Journals.Count
                == initialJournalsCount)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1}", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + 1);
                
            }

            // The last journal is the one just added. It is captured before deleting so the view
            // can be checked for it afterwards.
            var journalToDelete = viewModel.CurrentJournalBatch.Journals[viewModel.CurrentJournalBatch.Journals.Count - 1];

            if (!viewModel.JournalsCollectionView.Contains(journalToDelete))
            {
                Assert.Fail("JournalsCollectionView did not contain the newly added journal");
            }

            // SelectedJournal is not set here, so the delete is expected to act on the journal
            // NewJournalCommand just added, through the selection the view model holds after that
            // command.
            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }

            // After one add and one delete, the count must be back to the starting value.
            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount)
            {
                Assert.Fail("Deleting journal failed. Expected journal to be deleted");

            }

            if (viewModel.JournalsCollectionView.Contains(journalToDelete))
            {
                Assert.Fail("JournalsCollectionView contains the deleted journal");
            }
        }

        [TestMethod]
        public void AddDeleteJournals_Valid_Basic()
        {
            var viewModel = new FinJournalBatchAddEditViewModel();
            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));

            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;
            // Nine adds, then one delete and one re-add, so the count should go to 9, then 8, then
            // back to 9 above the start.
            var noOfJournalsToAdd = 9;
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                for (int i = 0; i < noOfJournalsToAdd; i++)
                {
                    viewModel.NewJournalCommand.Execute(true);
                }
            }

            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1} journals to be added", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + noOfJournalsToAdd);
                
            }

            // Checks only the first noOfJournalsToAdd entries by index, Journals[0] through
            // Journals[8].
            for (int i = 0; i < noOfJournalsToAdd; i++)
            {
                if (!viewModel.JournalsCollectionView.Contains(viewModel.CurrentJournalBatch.Journals[i]))
                {
                    Assert.Fail("JournalsCollectionView did not contain the newly added journals");
                }
            }

            var journalToDelete = viewModel.CurrentJournalBatch.Journals[viewModel.CurrentJournalBatch.Journals.Count - 1];

            // Selecting the last journal explicitly ties the delete to it instead of to whatever
            // the view model has selected.
            viewModel.SelectedJournal = journalToDelete;

            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }

            // With an empty starting batch this expects 0 + 9 - 1 = 8 journals.
            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd - 1)
            {
                Assert.Fail("Deleting journal failed. Expected journal to be deleted");

            }

            if (viewModel.JournalsCollectionView.Contains(journalToDelete))
            {
                Assert.Fail("JournalsCollectionView contains the deleted journal");
            }

            // A journal added after the delete should bring the count back up to
            // initialJournalsCount + noOfJournalsToAdd.
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                viewModel.NewJournalCommand.Execute(true);
            }

            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd)
            {
                Assert.Fail("Adding journal failed. Expected journal to be added");

            }

            // Index initialJournalsCount + 8 is the last slot, holding the journal added after the
            // delete. Despite the variable name, it is only checked for presence in the view and
            // is not deleted.
            journalToDelete = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + noOfJournalsToAdd - 1];
            if (!viewModel.JournalsCollectionView.Contains(journalToDelete))
            {
                Assert.Fail("JournalsCollectionView does not contain the added journal");
            }
        }

        [TestMethod]
        public void AddDeleteDuplicateJournals_Valid_Basic()
        {
            // Adds five journals and deletes the ones at offsets 2 and 3 from the start count. It
            // then duplicates the one at offset 0 and expects the copy directly after it.
            var viewModel = new FinJournalBatchAddEditViewModel();
            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));

            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;
            var noOfJournalsToAdd = 5;
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                for (int i = 0; i < noOfJournalsToAdd; i++)
                {
                    viewModel.NewJournalCommand.Execute(true);
                }
            }

            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1} journals to be added", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + noOfJournalsToAdd);

            }

            for (int i = 0; i < noOfJournalsToAdd; i++)
            {
                if (!viewModel.JournalsCollectionView.Contains(viewModel.CurrentJournalBatch.Journals[i]))
                {
                    Assert.Fail("JournalsCollectionView did not contain the newly added journals");
                }
            }

            // Both journals are captured before any delete. Once the third is removed the fourth
            // moves down to offset 2, so looking it up by index afterwards would pick a different
            // journal.
            var thirdJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount+2];
            var fourthJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 3];
            viewModel.SelectedJournal = thirdJournal;

            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }
            // These journals were given no JournalID in this test, and they are expected to be
            // removed from Journals outright, unlike in the complex test below.
            if (viewModel.CurrentJournalBatch.Journals.Contains(thirdJournal))
            {
                Assert.Fail("Deleting third journal failed. Expected journal to be deleted");
            }

            if (viewModel.JournalsCollectionView.Contains(thirdJournal))
            {
                Assert.Fail("JournalsCollectionView contains the deleted third journal");
            }


            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));
            // The second Yes queued just above is for this second delete; each delete here gets
            // its own queued answer.
            viewModel.SelectedJournal = fourthJournal;

            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }
            if (viewModel.CurrentJournalBatch.Journals.Contains(fourthJournal))
            {
                Assert.Fail("Deleting fourth journal failed. Expected journal to be deleted");
            }

            if (viewModel.JournalsCollectionView.Contains(fourthJournal))
            {
                Assert.Fail("JournalsCollectionView contains the deleted fourth journal");
            }

            //Duplicate a journal:
            var firstJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount];
            // Detail is set as a marker so the copy can be recognised by carrying the same text.
            firstJournal.Detail = "firstJournal";
            viewModel.SelectedJournal = firstJournal;

            if (viewModel.DuplicateJournalCommand.CanExecute(true))
            {
                viewModel.DuplicateJournalCommand.Execute(true);
            }

            // After removing offsets 2 and 3, three added journals remain. The copy is expected at
            // offset 1, directly after its source at offset 0.
            var duplicatedJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 1];

            if (duplicatedJournal.Detail != "firstJournal")
            {
                Assert.Fail("CurrentJournalBatch does not contain the duplicated journal in the expected position");
            }
            if (!viewModel.JournalsCollectionView.Contains(duplicatedJournal))
            {
                Assert.Fail("JournalsCollectionView does not contain the duplicated journal");
            }

            // CurrentPosition is compared with the absolute value 1 rather than
            // initialJournalsCount + 1. With an empty starting batch, this means the copy must be
            // the view's current item.
            if (viewModel.JournalsCollectionView.CurrentPosition != 1)
            {
                Assert.Fail("JournalsCollectionView duplicated journal was not inserted into the expected position");
            }
        }

        [TestMethod]
        public void AddDeleteDuplicateJournals_Valid_Complex()
        {
            // Same steps as the basic version, except the third and fourth journals get JournalIDs
            // before deletion, which changes what delete is expected to do to them.
            var viewModel = new FinJournalBatchAddEditViewModel();
            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));

            viewModel.CurrentJournalBatch = viewModel.CurrentClientHelper.ClientFinancial.CreateJournalBatch();

            var initialJournalsCount = viewModel.CurrentJournalBatch.Journals.Count;
            var noOfJournalsToAdd = 5;
            if (viewModel.NewJournalCommand.CanExecute(true))
            {
                for (int i = 0; i < noOfJournalsToAdd; i++)
                {
                    viewModel.NewJournalCommand.Execute(true);
                }
            }

            if (viewModel.CurrentJournalBatch.Journals.Count
                != initialJournalsCount + noOfJournalsToAdd)
            {
                Assert.Fail("Add new journal result was: {0}  Expected {1} journals to be added", viewModel.CurrentJournalBatch.Journals.Count,
                    initialJournalsCount + noOfJournalsToAdd);

            }

            for (int i = 0; i < noOfJournalsToAdd; i++)
            {
                if (!viewModel.JournalsCollectionView.Contains(viewModel.CurrentJournalBatch.Journals[i]))
                {
                    Assert.Fail("JournalsCollectionView did not contain the newly added journals");
                }
            }

            // JournalIDs 1 and 2 are set on the journals at offsets 2 and 3. The checks below then
            // expect these journals to be kept in Journals with IsDeleted true rather than
            // removed.
            viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 2].JournalID = 1;
            viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 3].JournalID = 2;
            var thirdJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 2];
            var fourthJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 3];
            viewModel.SelectedJournal = thirdJournal;

            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }

            // Because a flagged journal keeps its slot, the IsDeleted check can read it back by
            // the same index it was fetched from.
            if (!viewModel.CurrentJournalBatch.Journals.Contains(thirdJournal))
            {
                Assert.Fail("Expected third journal to be in the CurrentJournalBatch list");
            }
            else if (!viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 2].IsDeleted)
            {
                Assert.Fail("Expected third journal to deleted flag to be set to true but was false");
            }

            // The view is expected to hide the flagged journal even though the batch list still
            // holds it.
            if (viewModel.JournalsCollectionView.Contains(thirdJournal))
            {
                Assert.Fail("JournalsCollectionView contains the deleted third journal");
            }


            ((TestMessageBoxService)InfValidatingViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(new Func<CustomDialogResults>(() => CustomDialogResults.Yes));
            // The second queued Yes answers this delete, as in the basic test.
            viewModel.SelectedJournal = fourthJournal;

            if (viewModel.DeleteJournalCommand.CanExecute(true))
            {
                viewModel.DeleteJournalCommand.Execute(true);
            }

            if (!viewModel.CurrentJournalBatch.Journals.Contains(fourthJournal))
            {
                Assert.Fail("Expected fourth journal to be in the CurrentJournalBatch list");
            }
            else if (!viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 3].IsDeleted)
            {
                Assert.Fail("Expected fourth journal to deleted flag to be set to true but was false");
            }

            if (viewModel.JournalsCollectionView.Contains(fourthJournal))
            {
                Assert.Fail("JournalsCollectionView contains the deleted fourth journal");
            }

            //Duplicate a journal:
            var firstJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount];
            firstJournal.Detail = "firstJournal";
            viewModel.SelectedJournal = firstJournal;

            if (viewModel.DuplicateJournalCommand.CanExecute(true))
            {
                viewModel.DuplicateJournalCommand.Execute(true);
            }

            // The copy is expected at offset 1 here too. Inserting it there pushes the flagged
            // journals from offsets 2 and 3 to offsets 3 and 4, and the list then holds all five
            // added journals plus the copy.
            var duplicatedJournal = viewModel.CurrentJournalBatch.Journals[initialJournalsCount + 1];

            if (duplicatedJournal.Detail != "firstJournal")
            {
                Assert.Fail("CurrentJournalBatch does not contain the duplicated journal in the expected position");
            }
            if (!viewModel.JournalsCollectionView.Contains(duplicatedJournal))
            {
                Assert.Fail("JournalsCollectionView does not contain the duplicated journal");
            }

            // Expects the same current position 1 as the basic test, even though the batch list
            // here still holds the two flagged journals.
            if (viewModel.JournalsCollectionView.CurrentPosition != 1)
            {
                Assert.Fail("JournalsCollectionView duplicated journal was not inserted into the expected position");
            }
        }
    }
}
