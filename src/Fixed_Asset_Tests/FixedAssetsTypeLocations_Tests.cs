/*
 * Tests editing the GL codes of one asset type and location pairing. It creates a type through
 * AssetTypeViewModel and a location through AssetLocationViewModel, each answered by a queued
 * dialog responder. It then opens an AssetTypeLocationViewModel, selects the new type and moves
 * its type-location view to the row for the new location. A third responder writes expense,
 * accumulated and asset GL IDs into that current row before EditFixedAssetTypeLocCommand runs, and
 * the expense GL ID is read back from the client fixed-asset data. All three responders share the
 * single testUIVservice queue, so they are enqueued in the same order as the commands that use
 * them.
 */
using System;
using System.Linq;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;

namespace Mellelix.Tests.Fixed_Asset_Tests
{
	[TestClass]
	public class FixedAssetsTypeLocations_Tests : TestBase
	{
		[TestMethod, TestCategory("FixedAssets")]
		public void EditFixedAssetLocationCommandTest_Valid()
		{
			// Add type
			var typeVM = new AssetTypeViewModel();

			EnqueueAssetType(typeVM, testUIVservice, "Test Type", "1", "2", "3", false, 0);
			typeVM.AddFixedAssetTypeCommand.Execute(null);

			// Add location
			var locVM = new AssetLocationViewModel();

			EnqueueAssetLocation(locVM, testUIVservice, "Test Location", "1", "2", "3", 0);
			locVM.AddFixedAssetLocationCommand.Execute(null);

			// Edit type-location item
			var vm = new AssetTypeLocationViewModel();
			// The type is matched by ID in this view model's own AssetTypes list rather than
			// reusing the object held by typeVM.
			vm.SelectedAssetType = vm.AssetTypes.First(x => x.FixedAssetTypeID == typeVM.SelectedAssetType.FixedAssetTypeID);
			// The view's SourceCollection is cast to the wrapper type so LINQ can search it;
			// MoveCurrentTo makes the matching row CurrentItem, which the responder below edits.
			vm.AssetTypeLocations.MoveCurrentTo(((Mellelix.ViewModels.Helpers.ObservableCollectionWrapper<Mellelix.DataObjects.FixedAsset.DOFixedAssetTypeLoc>)vm.AssetTypeLocations.SourceCollection)
				.FirstOrDefault(x => x.FixedAssetLocationID == locVM.SelectedAssetLocation.FixedAssetLocationID));

			// Default GL IDs written by the edit; when the session has the financials module they
			// are replaced by the fixed values below, and the final assertion compares against
			// whichever set was chosen.
			string expense = "expense";
			string accum = "accum";
			string asset = "asset";
			//If Financial Module is there, Financial Module settings should not be changed or updated
			if (MainVM.CurrentUserSession.HasModuleFinancials)
			{
                expense = "392";
                accum = "398";
                asset = "406";
			}

			testUIVservice.ShowDialogResultResponders.Enqueue(() =>
			{
				vm.AssetTypeLocations.CurrentItem.ExpenseDepGLID = expense;
				vm.AssetTypeLocations.CurrentItem.AccumDepGLID = accum;
				vm.AssetTypeLocations.CurrentItem.AssetGLID = asset;

				return true;
			});

			vm.EditFixedAssetTypeLocCommand.Execute(true);

			// Read back by type ID, then narrowed to the new location; item is null if no row for
			// that location is returned.
			List<Mellelix.DataObjects.FixedAsset.DOFixedAssetTypeLoc> typeLocations = vm.CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypeLocations(vm.SelectedAssetType.FixedAssetTypeID);
			Mellelix.DataObjects.FixedAsset.DOFixedAssetTypeLoc item = typeLocations.FirstOrDefault(x => x.FixedAssetLocationID == locVM.SelectedAssetLocation.FixedAssetLocationID);

			Assert.AreEqual(expense, item.ExpenseDepGLID);
		}

		/// <summary>
		/// Queues a responder that fills the GL-code view model's CurrentAssetLocation with the
		/// given values and returns true.
		/// </summary>
		private static void EnqueueAssetLocation(AssetLocationViewModel vm, TestUIVisualizerService testUIVservice, string description, string expenseGL, string accumGL,
			string assetGL, int category)
		{
			testUIVservice.ShowDialogResultResponders.Enqueue(() =>
			{
				vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.Description = description;
				vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.ExpenseDepGLID = expenseGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.AccumDepGLID = accumGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.AssetGLID = assetGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.Category = category;

				return true;
			});
		}

		/// <summary>
		/// Queues a responder that fills the GL-code view model's CurrentAssetType, including the
		/// CanClaimDepInYOS flag, and returns true.
		/// </summary>
		private static void EnqueueAssetType(AssetTypeViewModel vm, TestUIVisualizerService testUIVservice, string description, string expenseGL, string accumGL,
			string assetGL, bool canClaimDepn, int category)
		{
			testUIVservice.ShowDialogResultResponders.Enqueue(() =>
			{
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.Description = description;
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.ExpenseDepGLID = expenseGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.AccumDepGLID = accumGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.AssetGLID = assetGL;
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.CanClaimDepInYOS = canClaimDepn;
				vm._fixedAssetGLCodeViewModel.CurrentAssetType.Category = category;

				return true;
			});
		}
	}
}
