/*
 * Tests the asset type view model's add, edit and purge commands. Each test creates an
 * AssetTypeViewModel and queues a dialog responder through EnqueueAssetType, which writes
 * description, GL IDs, the CanClaimDepInYOS flag and category into the GL-code view model's
 * CurrentAssetType, before running the command. Some tests also queue answers on the message box
 * service, Yes for a yes/no prompt and OK for an OK/Cancel prompt, ahead of the command expected
 * to raise them. Outcomes are checked in the AssetTypes list or by fetching the type by ID through
 * CurrentClientHelper, and types a test adds are purged at the end.
 */
using System;
using System.Linq;
using Cinch;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Fixed_Asset_Tests
{
	[TestClass]
	public class FixedAssetsTypes_Tests : TestBase
	{
		#region Fixed Asset Types

		[TestMethod, TestCategory("FixedAssets")]
		public void AddFixedAssetTypeCommandTest_Valid_First()
		{
			var vm = new AssetTypeViewModel();
			int cnt = vm.AssetTypes.Count;

			EnqueueAssetType(vm, testUIVservice, "Test Type", "1", "2", "3", false, 0);
			vm.AddFixedAssetTypeCommand.Execute(null);

			// The new type is looked up by the ID left in CurrentAssetType after the add.
			Assert.IsNotNull(vm.AssetTypes.FirstOrDefault(x => x.FixedAssetTypeID == vm._fixedAssetGLCodeViewModel.CurrentAssetType.FixedAssetTypeID));

			vm.PurgeFixedAssetTypeCommand.Execute(null);
		}

		[TestMethod, TestCategory("FixedAssets")]
		public void AddFixedAssetTypeCommandTest_Valid_Multiple()
		{
			var vm = new AssetTypeViewModel();
			int cnt = vm.AssetTypes.Count;

			EnqueueAssetType(vm, testUIVservice, "Test Type", "1", "2", "3", false, 0);
			vm.AddFixedAssetTypeCommand.Execute(null);

			EnqueueAssetType(vm, testUIVservice, "Test Type 2", "1", "2", "3", false, 0);
			vm.AddFixedAssetTypeCommand.Execute(null);

			Assert.AreEqual(2, vm.AssetTypes.Count - cnt);

			// Walks backwards from the last index to cnt so each purge leaves the indexes still to
			// visit unchanged; with cnt 2 and Count 4 it purges index 3, then index 2.
			for (int i = vm.AssetTypes.Count - 1; i >= cnt; i--)
			{
				vm.SelectedAssetType = vm.AssetTypes[i];
				vm.PurgeFixedAssetTypeCommand.Execute(null);
			}
		}

		[TestMethod, TestCategory("FixedAssets")]
		public void EditFixedAssetTypeCommandTest_Valid()
		{
			var vm = new AssetTypeViewModel();

			EnqueueAssetType(vm, testUIVservice, "Test Type", "1", "2", "3", false, 0);
			vm.AddFixedAssetTypeCommand.Execute(null);

			// Selects the type the add left in CurrentAssetType before editing it.
			vm.SelectedAssetType = vm._fixedAssetGLCodeViewModel.CurrentAssetType;

			EnqueueAssetType(vm, testUIVservice, "Changed Type Description", "1", "2", "3", false, 0);
			vm.EditFixedAssetTypeCommand.Execute(null);

			// Fetched by ID from the client data so the check covers the saved description, not
			// only the view model's object.
			Mellelix.DataObjects.FixedAsset.DOFixedAssetType result = vm.CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypeByID(vm._fixedAssetGLCodeViewModel.CurrentAssetType.FixedAssetTypeID);
			Assert.AreEqual("Changed Type Description", result.Description);

			vm.SelectedAssetType = vm.AssetTypes.FirstOrDefault(x => x.FixedAssetTypeID == result.FixedAssetTypeID);

			((TestMessageBoxService)InfViewModelBase._messageBoxService).ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

			// The Yes answer queued just above serves a yes/no prompt during the purge; it is
			// reached through the static InfViewModelBase._messageBoxService cast to
			// TestMessageBoxService.
			vm.PurgeFixedAssetTypeCommand.Execute(null);
		}

		[TestMethod, TestCategory("FixedAssets")]
		public void PurgeFixedAssetTypeCommandTest_Valid()
		{
			var vm = new AssetTypeViewModel();
			// Random.Next(100, 10000) yields 100 to 9999, so repeated runs add types with
			// differing descriptions.
			int n = new Random().Next(100, 10000);

			EnqueueAssetType(vm,  testUIVservice, n.ToString(), "1", "2", "3", false, 0);

			// OK answer queued before the add for an OK/Cancel prompt it may raise.
			testMessageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);

			vm.AddFixedAssetTypeCommand.Execute(null);

			// Captured before the purge so the deleted ID can be queried afterwards.
			int deletingTypeID = vm.SelectedAssetType.FixedAssetTypeID;

			testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);

			vm.PurgeFixedAssetTypeCommand.Execute(null);

			Mellelix.DataObjects.FixedAsset.DOFixedAssetType type = vm.CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypeByID(deletingTypeID);
			Assert.IsNull(type, "Asset Type not deleted successfully.");
		}


		#endregion
		#region Utility functions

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
		#endregion
	}
}
