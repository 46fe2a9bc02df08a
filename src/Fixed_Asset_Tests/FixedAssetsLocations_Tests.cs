/*
 * Exercises the asset location view model's add, edit and purge commands against the client
 * fixed-asset data. Each test builds a fresh AssetLocationViewModel and, before a command that
 * should show a dialog, queues a responder on the shared testUIVservice through
 * EnqueueAssetLocation. Results are checked either in the view model's Locations list or by
 * reading locations back through CurrentClientHelper. Tests that add locations then select and
 * purge them, so their rows are removed again.
 */
using System;
using System.Linq;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Fixed_Asset_Tests
{
	[TestClass]
	public class FixedAssetsLocations_Tests : TestBase
	{
		#region Fixed Asset Locations
		[TestMethod, TestCategory("FixedAssets")]
		public void AddFixedAssetLocationCommandTest_Valid_Default()
		{
			var vm = new AssetLocationViewModel();

			// Locations is filled on construction, and a location whose Description matches
			// "Default" exactly must be among them.
			Mellelix.DataObjects.FixedAsset.DOFixedAssetLocation location = vm.Locations.FirstOrDefault(x => x.Description.Equals("Default"));
			Assert.IsNotNull(location, "Default Location does not exist.");
		}

		[TestMethod, TestCategory("FixedAssetsTest")]
		public void AddFixedAssetLocationCommandTest_Valid_Multiple()
		{
			var vm = new AssetLocationViewModel();
			// Baseline count, so the assertion and the cleanup loop only touch locations this test
			// adds.
			int cnt = vm.Locations.Count;

			// A fresh GUID per call gives the two new locations distinct descriptions.
			EnqueueAssetLocation(vm, testUIVservice, Guid.NewGuid().ToString(), "1", "2", "3", 0);
			vm.AddFixedAssetLocationCommand.Execute(null);

			EnqueueAssetLocation(vm, testUIVservice, Guid.NewGuid().ToString(), "1", "2", "3", 0);
			vm.AddFixedAssetLocationCommand.Execute(null);

			Assert.AreEqual(2, vm.Locations.Count - cnt);

			// Walks from the last index down to cnt, so purging one item does not shift the index
			// of the next one to visit; with cnt 3 and Count 5 it purges index 4, then index 3.
			for (int i = vm.Locations.Count - 1; i >= cnt; i--)
			{
				vm.SelectedAssetLocation = vm.Locations[i];
				vm.PurgeFixedAssetLocationCommand.Execute(null);
			}
		}

		[TestMethod, TestCategory("FixedAssets")]
		public void EditFixedAssetLocationCommandTest_Valid()
		{
			var vm = new AssetLocationViewModel();

			EnqueueAssetLocation(vm, testUIVservice, "Test Location", "1", "2", "3", 0);
			vm.AddFixedAssetLocationCommand.Execute(null);

			EnqueueAssetLocation(vm, testUIVservice, "Changed Location Description", "1", "2", "3", 0);
			vm.EditFixedAssetLocationCommand.Execute(null);

			// Reads back from the client data rather than the view model, matching on the ID held
			// in the GL-code view model's current location.
			Mellelix.DataObjects.FixedAsset.DOFixedAssetLocation savedLocation = vm.CurrentClientHelper.ClientFixedAsset.GetFixedAssetLocations(false)
																				.FirstOrDefault(x => x.FixedAssetLocationID == vm._fixedAssetGLCodeViewModel.CurrentAssetLocation.FixedAssetLocationID);
			//If the locations were same after getting amended - then passed otherwise failed.
			Assert.AreEqual("Changed Location Description", savedLocation.Description);

			// Selects the saved row in the list so the purge acts on it.
			vm.SelectedAssetLocation = vm.Locations.FirstOrDefault(x => x.FixedAssetLocationID == savedLocation.FixedAssetLocationID);

			vm.PurgeFixedAssetLocationCommand.Execute(null);
		}

		[TestMethod, TestCategory("FixedAssets")]
		public void PurgeFixedAssetLocationCommandTest_Valid()
		{
			var vm = new AssetLocationViewModel();

			EnqueueAssetLocation(vm, testUIVservice, "Test Location 2", "1", "2", "3", 0);
			vm.AddFixedAssetLocationCommand.Execute(null);

			// Captured before the purge so the row can be looked up afterwards.
			int deletingLocationID = vm.SelectedAssetLocation.FixedAssetLocationID;

			vm.PurgeFixedAssetLocationCommand.Execute(null);

			Mellelix.DataObjects.FixedAsset.DOFixedAssetLocation location = vm.CurrentClientHelper.ClientFixedAsset.GetFixedAssetLocations(false)
																			.FirstOrDefault(x => x.FixedAssetLocationID == deletingLocationID);
			Assert.IsNull(location, "Asset Location deleted successfully.");
		}

		/// <summary>
		/// Queues a responder that writes the given description, GL IDs and category into the
		/// GL-code view model's CurrentAssetLocation and returns true; it must be queued ahead of
		/// the command it is meant to answer.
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
		#endregion
	}
}
