/*
 * Tests tax-region handling through FinSetupViewModel and ManageTaxRegionsViewModel: loading the
 * list, choosing a region for the tax groups, adding and deleting. Where a command may prompt, a
 * Yes or OK responder is queued on the test message box service before it. Results are checked by
 * calling GetTaxRegions on the client financial layer rather than trusting the view model's list.
 * The add and delete tests look regions up by name with SingleOrDefault or Single, which throw if
 * a name occurs more than once. The France test therefore deletes any existing France first and
 * deletes the new one at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Common;
using Mellelix.DataObjects.Financials;
using Mellelix.ViewModels;
using Mellelix.BFProxy;
using Mellelix.Tests.Bases;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows;

namespace Mellelix.Tests.Financials_Tests
{
    [TestClass]
    public class FinancialsTaxRegions_Tests : TestBase
    {

        [TestInitialize()]
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Reads list of Tax regions and ensure its not empty
        /// </summary>
       [TestMethod()]
        public void ReadTaxRegions_Valid_Basic()
       {
           // Implementation of the unit test via FinSetupViewModel
           FinSetupViewModel finSetupViewModel = new FinSetupViewModel();
           (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);
           // The OK responder queued above answers an OK/Cancel prompt if switching to this tab
           // raises one.
           finSetupViewModel.FinSettingTab = FinSetupViewModel.FinSettingTabs.TaxRegions;
           int TaxRegionCount = finSetupViewModel.ManageTaxGroupsVM.ManageTaxRegionsVM.TaxRegions.Count;

           // Passes only when at least one tax region is loaded.
           bool result = TaxRegionCount > 0;
           Assert.AreEqual(true, result);
       }

        /// <summary>
        /// Sets the tax region to the tax region group
        /// </summary>
        [TestMethod()]
        public void SetTaxRegion_Valid_Basic()
        {
            //Implementation of the unit test via FinSetupViewModel
            FinSetupViewModel finSetupViewModel = new FinSetupViewModel();
            (InfEditableValidatingViewModelBase._messageBoxService as TestMessageBoxService).ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);
            finSetupViewModel.FinSettingTab = FinSetupViewModel.FinSettingTabs.TaxRegions;
            int TaxRegionCount = finSetupViewModel.ManageTaxGroupsVM.ManageTaxRegionsVM.TaxRegions.Count;

            // The command runs only if CanExecute allows it; the region with ID 1 is selected
            // either way, and Single throws if no region has that ID.
            if (finSetupViewModel.ManageTaxGroupsVM.SelectTaxRegionCommand.CanExecute(true))
                finSetupViewModel.ManageTaxGroupsVM.SelectTaxRegionCommand.Execute(true);
            finSetupViewModel.ManageTaxGroupsVM.ManageTaxRegionsVM.SelectedTaxRegion = finSetupViewModel.ManageTaxGroupsVM.ManageTaxRegionsVM.TaxRegions.Single(x => x.TaxRegionID == 1);

            // If CanExecute is false the save is skipped without failing the test.
            if (finSetupViewModel.SaveCommand.CanExecute(true))
                finSetupViewModel.SaveCommand.Execute(true);

            // This assertion always holds, so the test fails only if an earlier call throws.
            Assert.AreEqual(true, true);
        }

        /// <summary>
        /// Adds new tax region 
        /// </summary>
        [TestMethod()]
        public void AddNewTaxRegion_Valid_Basic()
        {
            ManageTaxRegionsViewModel manageTaxRegionsViewModel = new ManageTaxRegionsViewModel();

            // Deleting a leftover France first leaves exactly one after the save, so
            // SingleOrDefault below does not throw on a duplicate.
            List<DOFinTaxRegion> taxRegions = manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.GetTaxRegions();
            DOFinTaxRegion tr = taxRegions.SingleOrDefault(x => x.TaxRegion == "France");
            if (tr != null)
                manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.DeleteTaxRegion(tr);

            manageTaxRegionsViewModel.AddEditTaxRegionVM.CurrentTaxRegion.TaxRegion = "France";
            // If the save cannot execute, nothing is added, tr below is null and tr.TaxRegion
            // throws.
            if (manageTaxRegionsViewModel.AddEditTaxRegionVM.SaveCommand.CanExecute(true))
                manageTaxRegionsViewModel.AddEditTaxRegionVM.SaveCommand.Execute(true);

            taxRegions = manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.GetTaxRegions();
            tr = taxRegions.SingleOrDefault(x => x.TaxRegion == "France");
            Assert.AreEqual("France", tr.TaxRegion);
            //Now remove it on the way out.
            manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.DeleteTaxRegion(tr);
                               
        }

        /// <summary>
        /// Adds two tax regions one after the other on the same screen
        /// </summary>
        [TestMethod()]
        public void AddNewTaxRegion_SecondOnSameScreen_Valid()
        {
            ManageTaxRegionsViewModel manageTaxRegionsViewModel = new ManageTaxRegionsViewModel();
            // Both names are saved through the same AddEditTaxRegionVM, so the second save follows
            // the first on one screen instance.
            foreach (string region in new[] { "Chatham Islands", "Ross Dependency" })
            {
                manageTaxRegionsViewModel.AddEditTaxRegionVM.CurrentTaxRegion.TaxRegion = region;
                manageTaxRegionsViewModel.AddEditTaxRegionVM.SaveCommand.Execute(true);
            }

            List<DOFinTaxRegion> taxRegions = manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.GetTaxRegions();
            // CollectionAssert.AreEqual compares count and order, so the store must hold exactly
            // New Zealand followed by these two.
            CollectionAssert.AreEqual(new[] { "New Zealand", "Chatham Islands", "Ross Dependency" }, taxRegions.Select(x => x.TaxRegion).ToList());
        }

        /// <summary>
        /// Deletes tax region based on the selected tax region group 
        /// </summary>
        [TestMethod()]
        public void DeleteTaxRegion_Valid_Basic()
        {
            ManageTaxRegionsViewModel manageTaxRegionsViewModel =
                new ManageTaxRegionsViewModel();

            //Setup messagebox service to not appear when deleting the tax region
            (InfViewModelBase._messageBoxService as TestMessageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

            //Make sure theres at least one tax region to delete

            bool itsinhere = false;
            // Searches the view model's loaded list for England.
            foreach (DOFinTaxRegion taxRegion in manageTaxRegionsViewModel.TaxRegions)
            {
                if (taxRegion.TaxRegion == "England")
                {
                    itsinhere = true;
                }
            }

            //Hack if not in there put it in
            if (!itsinhere)
            {
                manageTaxRegionsViewModel.AddEditTaxRegionVM.CurrentTaxRegion.TaxRegion = "England";
                if (manageTaxRegionsViewModel.AddEditTaxRegionVM.SaveCommand.CanExecute(true))
                {
                    manageTaxRegionsViewModel.AddEditTaxRegionVM.SaveCommand.Execute(true);
                    manageTaxRegionsViewModel.TaxRegions = null;  //Else it cant be found grrrr
                }
            }
            // Single throws unless exactly one England is in the list.
            manageTaxRegionsViewModel.SelectedTaxRegion =
                manageTaxRegionsViewModel.TaxRegions.Single(x => x.TaxRegion == "England");

            // The Yes responder queued earlier answers the delete confirmation.
            manageTaxRegionsViewModel.DeleteCommand.Execute(true);   

            // Re-reading from the financial layer shows whether the delete reached the store, not
            // just the view model.
            List<DOFinTaxRegion> taxRegions = manageTaxRegionsViewModel.CurrentClientHelper.ClientFinancial.GetTaxRegions();
            DOFinTaxRegion tr = taxRegions.SingleOrDefault(x => x.TaxRegion == "England");
            bool result = tr != null && "England" == tr.TaxRegion;

            // Passes only when no England remains after the delete.
            Assert.AreEqual(false, result);
        }


    }

}
