/*
 * Exercises the fixed-asset workflow end to end through its view models: adding assets, editing
 * the depreciation method, increasing and adjusting value, processing depreciation, closing a
 * financial year and selling. Each test first calls CreateInitialFixedAssetData to save fresh
 * application settings, a new asset type and a new location. It then fills an
 * AddEditFixedAssetViewModel through BuildNewFixedAsset and saves it. Next it drives the action
 * under test through a command. Last, it reads the asset back by its unique code and checks
 * CalculateBookValue's results against fixed numbers and against the book value stored on the
 * first depreciation row. Prompts raised during commands are answered ahead of time by pushing
 * responders onto the shared test dialog queues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.BFClient;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Bases;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Transient;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Fixed_Asset_Tests
{
  /// <summary>
  /// Every test leaves its asset and setup records behind. Uniqueness comes from new GUID codes and
  /// names, so repeated runs do not collide when assets are looked up by code.
  /// </summary>
  [TestClass]
  public class FixedAssetMain_Tests : TestBase
  {
    /// <summary>
    /// Named pieces of asset setup that BuildNewFixedAsset applies in list order. Later entries
    /// overwrite fields set by earlier ones, so Basic must come first.
    /// </summary>
    public enum FixedAssetSpec
    {
      /// <summary>
      /// Gives a full valid asset: a GUID code, the first location, type and group, quantity 1,
      /// purchase value 100 three months into the financial year, and straight-line depreciation at
      /// 0.1.
      /// </summary>
      Basic,
      /// <summary>
      /// Moves the purchase date five months before the financial year and records 30 of prior
      /// accumulated depreciation, so the opening book value is 100 - 30 = 70.
      /// </summary>
      AccDepnAccountingSL,
      /// <summary>
      /// Moves the purchase date five months back, with 80 already accumulated and a 0.95 rate, so
      /// that only 20 of the 100 remains to be written off.
      /// </summary>
      FullyDepreciateSL,
      /// <summary>
      /// Records 10 of current-year depreciation, dated to the first day of the month three months
      /// into the financial year.
      /// </summary>
      AdjustCurrentYearDepn
    };

    /// <summary>
    /// Runs before every test method and adds nothing to the base setup.
    /// </summary>
    [TestInitialize]
    public override void Initialize()
    {
      base.Initialize();
    }

    /// <summary>
    /// Prepares the shared records every test relies on: application settings with the current
    /// financial year and GL IDs, plus one new asset type and one new location. The GL IDs come
    /// from one of two fixed sets, chosen by whether the session has the financials module. The
    /// cache is cleared and the settings context is nulled both before and after the saves. This
    /// keeps the edits and any later reader from working from settings loaded before this method
    /// changed them.
    /// </summary>
    private static void CreateInitialFixedAssetData()
    {
      MainVM.CurrentClientHelper.ClientUpgrade.ClearCache();
      MainVM.CurrentApplicationSettingContext = null;
      
      Mellelix.DataObjects.FixedAsset.DOFixedAssetType testFixedAssetType = null;
      Mellelix.DataObjects.FixedAsset.DOFixedAssetLocation testFixedAssetLocation = null;
      // The financial year starts in April. From January to March it is April of the previous
      // calendar year; from April onwards it is April of the current year. Every date used in the
      // tests is an offset from this value.
      var fixedAssetFinYear = DateTime.Now.Month < 4 ? new DateTime(DateTime.Now.AddYears(-1).Year, 4, 01) : new DateTime(DateTime.Now.Year, 4, 01);
      testFixedAssetType = MainVM.CurrentClientHelper.ClientFixedAsset.CreateFixedAssetType();
      // A GUID description and name make each run's type distinct from those left by earlier runs.
      testFixedAssetType.Description = Guid.NewGuid().ToString();
      testFixedAssetType.Name = testFixedAssetType.Description;
      testFixedAssetLocation = MainVM.CurrentClientHelper.ClientFixedAsset.CreateFixedAssetLocation();
      testFixedAssetLocation.Name = Guid.NewGuid().ToString();
      testFixedAssetLocation.Description = testFixedAssetLocation.Name;
      // The context was set to null just above and is read again here without a null check, so
      // this relies on the property filling itself in when it is read.
      MainVM.CurrentApplicationSettingContext.System_FinancialYear = fixedAssetFinYear;
      // Without the financials module the GL IDs are plain placeholder strings. With it, the fixed
      // numeric IDs below are used instead, for both the system-wide adjust, gain and loss
      // accounts and the type's and location's own accounts.
      if (!MainVM.CurrentUserSession.HasModuleFinancials)
      {
        MainVM.CurrentApplicationSettingContext.FixedAsset_AssetAdjustGLID = "adjustGL";
        MainVM.CurrentApplicationSettingContext.FixedAsset_GainOnSaleGLID = "gainGL";
        MainVM.CurrentApplicationSettingContext.FixedAsset_LossOnSaleGLID = "lossGL";
        testFixedAssetType.AssetGLID = "1";
        testFixedAssetType.ExpenseDepGLID = "2";
        testFixedAssetType.AccumDepGLID = "3";
        testFixedAssetLocation.ExpenseDepGLID = "4";
        testFixedAssetLocation.AssetGLID = "5";
        testFixedAssetLocation.AccumDepGLID = "6";
      }
      else
      {
        MainVM.CurrentApplicationSettingContext.FixedAsset_AssetAdjustGLID = "392";
        MainVM.CurrentApplicationSettingContext.FixedAsset_GainOnSaleGLID = "393";
        MainVM.CurrentApplicationSettingContext.FixedAsset_LossOnSaleGLID = "394";
        testFixedAssetType.AssetGLID = "404";
        testFixedAssetType.ExpenseDepGLID = "405";
        testFixedAssetType.AccumDepGLID = "406";
        testFixedAssetLocation.ExpenseDepGLID = "407";
        testFixedAssetLocation.AssetGLID = "408";
        testFixedAssetLocation.AccumDepGLID = "409";
      }
      // The settings are saved before the mediator broadcast so that colleagues reacting to the
      // message can see the new financial year and GL IDs.
      MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
      // Broadcasts the settings change on the Cinch mediator to every registered colleague.
      Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);
      MainVM.CurrentClientHelper.ClientFixedAsset.SaveFixedAssetType(testFixedAssetType, false);
      MainVM.CurrentClientHelper.ClientFixedAsset.SaveFixedAssetLocation(testFixedAssetLocation);
      // Clears the cache again after the saves so that view models created later by the calling
      // test load the new type, location and settings.
      MainVM.CurrentClientHelper.ClientUpgrade.ClearCache();
      MainVM.CurrentApplicationSettingContext = null;

      // Pauses the thread for one second before control returns to the test.
      System.Threading.Thread.Sleep(1000);
    }

    /// <summary>
    /// Fills vm.CurrentAsset from the given specs. If asset is null, it first asks the client to
    /// create a new one. Every spec writes to AssetDepreciations[0], so the asset must already hold
    /// at least one depreciation row. Specs run in list order, and a later one overwrites earlier
    /// values; for example, Basic then AccDepnAccountingSL leaves the purchase date five months
    /// before the year rather than three months after it.
    /// </summary>
    public void BuildNewFixedAsset(AddEditFixedAssetViewModel vm, Mellelix.DataObjects.FixedAsset.DOFixedAsset asset, List<FixedAssetSpec> includes)
    {
      // Nulls the view model's settings context so that the financial-year reads below see the
      // year saved by CreateInitialFixedAssetData.
      vm.CurrentApplicationSettingContext = null;

      if (asset == null)
      {
        asset = vm.CurrentClientHelper.ClientFixedAsset.CreateFixedAsset();
      }

      foreach (var include in includes)
      {
        switch (include)
        {
          case FixedAssetSpec.Basic:
            asset.AssetCode = Guid.NewGuid().ToString();
            // First() throws if a list is empty. CreateInitialFixedAssetData saves one type and
            // one location, but no group is created here, so at least one group must already
            // exist.
            asset.AssetLocationID = vm.AssetLocations.First().FixedAssetLocationID;
            asset.AssetTypeID = vm.AssetTypes.First().FixedAssetTypeID;
            asset.GroupID = vm.AssetGroups.First().FixedAssetGroupID;
            asset.Quantity = 1;
            asset.PurchaseValue = 100;
            // With the financial year starting in April, AddMonths(3) puts the purchase in July of
            // that year, after the year has started.
            asset.PurchaseDate = vm.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(3);
            asset.AssetDepreciations[0].DepreciationRate = 0.1;
            asset.AssetDepreciations[0].DepreciationType = Mellelix.CommonUtilities.DepreciationType.SL;
            break;
          case FixedAssetSpec.AccDepnAccountingSL:
            // Five months before an April start is November of the prior year, so the asset
            // already existed when the current year opened.
            asset.PurchaseDate = vm.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(-5);
            asset.AssetDepreciations[0].AccumulatedDepreciation = 30;
            asset.AssetDepreciations[0].DepreciationRate = 0.1;
            asset.AssetDepreciations[0].DepreciationType = Mellelix.CommonUtilities.DepreciationType.SL;
            break;
          case FixedAssetSpec.FullyDepreciateSL:
            asset.PurchaseDate = vm.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(-5);
            asset.AssetDepreciations[0].AccumulatedDepreciation = 80;
            asset.AssetDepreciations[0].DepreciationRate = 0.95;
            asset.AssetDepreciations[0].DepreciationType = Mellelix.CommonUtilities.DepreciationType.SL;
            break;
          case FixedAssetSpec.AdjustCurrentYearDepn:
            asset.AssetDepreciations[0].CurrentYearDepreciation = 10;
            // FirstOfMonth trims the July date to the first day of the month. The current-year
            // figure is therefore tied to a month, not to a day.
            asset.AssetDepreciations[0].CurrentYearMonth = vm.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(3).FirstOfMonth();
            break;
        }
      }

      // The asset is assigned only after all specs have run, so the view model receives the
      // finished object in one step.
      vm.CurrentAsset = asset;
    }

    #region Adding New Fixed Assets
    /// <summary>
    /// Checks only that a Basic asset saved through SaveCommand can be found again by its GUID
    /// asset code.
    /// </summary>
    [TestMethod]
    [TestCategory("FixedAssetsTest")]
    public void AddNewFixedAssetTest_Valid_Basic()
    {
      CreateInitialFixedAssetData();
      
      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.SaveCommand.Execute(null);

      // The lookup uses the code Basic assigned, so it finds this run's asset and no other.
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      Assert.IsNotNull(savedFixedAsset, "Fixed Asset was not saved.");
    }

    [TestMethod]
    [TestCategory("FixedAssets")]
    public void AddNewFixedAssetTest_Valid_AccumAccountingSL()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL });
      // Puts the view model in add mode explicitly before saving the new asset.
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      // CalculateBookValue takes the asset ID and the lookup ID of the first depreciation row. Its
      // result carries CurrentBookValue, GainOnSale and LossOnSale, which the tests check.
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(savedFixedAsset.AssetID, savedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      // Assert.AreEqual is reached only when the values differ, so inside this block it always
      // fails, reporting both the expected and the actual figures.
      if (calculatedBookValue.CurrentBookValue != 70)
      {
        Assert.AreEqual(70, calculatedBookValue.CurrentBookValue);
      }

      // Checks that the book value stored on the saved depreciation row matches the value the
      // calculation gives.
      if (savedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, savedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssetsTest")]
    public void AddNewFixedAssetTest_Valid_ProcessDepn3MonthsAccumAccountingSL()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL });
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);
      // AddMonths(2).LastOfMonth on an April start gives the last day of June, so processing
      // covers April, May and June.
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(2).LastOfMonth());

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(savedFixedAsset.AssetID, savedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      if (calculatedBookValue.CurrentBookValue != 67.51)
      {
        Assert.AreEqual(67.51, calculatedBookValue.CurrentBookValue);
      }

      if (savedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, savedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    #endregion

    #region Editing Fixed Assets
    [TestMethod]
    [TestCategory("FixedAssets")]
    public void EditFixedAssetTest_Valid_DepnAccumAccountingSLToDV()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL });
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(2).LastOfMonth());

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      // Assert.Fail throws, so the lines below never run with a null asset.
      if (savedFixedAsset == null)
      {
        Assert.Fail("Initial Asset was not saved or was not returned from database.");
      }
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(savedFixedAsset.AssetID, savedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      // The starting figure must match the three-month SL result before the method change can be
      // judged.
      if (calculatedBookValue.CurrentBookValue != 67.51)
      {
        Assert.Fail("Initial Asset Book Value incorrect.");
      }

      // A new view model is loaded with the saved asset, so the edit starts from the stored state
      // and not from the add-mode instance.
      fixedAssetVM = new AddEditFixedAssetViewModel();
      fixedAssetVM.CurrentAsset = savedFixedAsset;
      fixedAssetVM.CurrentViewMode = ViewMode.ViewOnlyMode;
      // The first depreciation view model wraps the same row the book-value checks read through
      // AssetDepreciations[0].
      AssetDepreciationViewModel assetDepreciation = fixedAssetVM.DepreciationVMs.First();
      assetDepreciation.CurrentDepreciation.DepreciationType = Mellelix.CommonUtilities.DepreciationType.DV;

      // Queues a Yes for the yes/no prompt the save raises. Responders are taken in queue order,
      // so one is queued for each prompt expected.
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      fixedAssetVM.SaveCommand.Execute(null);

      // Read back by the same code, since the edit changes the existing asset and does not create
      // a new one.
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      if (calculatedBookValue.CurrentBookValue != 68.26)
      {
        Assert.AreEqual(68.26, calculatedBookValue.CurrentBookValue);
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    #endregion

    #region Increase Book Value
    [TestMethod]
    [TestCategory("FixedAssets")]
    public void IncreaseValue_Valid_WithDepn12MonthsReversalWithAccumAccountingSL()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL });
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);
      // AddMonths(11).LastOfMonth on an April start gives the end of March, the last day of the
      // financial year, so processing covers all twelve months.
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(11).LastOfMonth());

      // Value = { DataValue = 1000 } is a nested initializer: it sets DataValue on the Value
      // object the view model already holds rather than replacing that object. The increase is
      // dated to September, five months into the year.
      IncreaseAssetValueViewModel increaseAssetVM = new IncreaseAssetValueViewModel { EntityCode = fixedAssetVM.CurrentAsset.AssetCode, Value = { DataValue = 1000 }, DateOfPurchase = { DataValue = fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(5) } };
      // EntityCode carries the asset code, which is the only link from this view model to the
      // asset saved above.
      increaseAssetVM.IncreaseValueCommand.Execute(null);

      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      if (calculatedBookValue.CurrentBookValue != 1001.66)
      {
        Assert.AreEqual(1001.66, calculatedBookValue.CurrentBookValue);
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssets")]
    public void IncreaseValue_Valid()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);

      IncreaseAssetValueViewModel increaseAssetVM = new IncreaseAssetValueViewModel { EntityCode = fixedAssetVM.CurrentAsset.AssetCode, Value = { DataValue = 1000 }, DateOfPurchase = { DataValue = fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(5) } };
      increaseAssetVM.IncreaseValueCommand.Execute(null);

      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      if (calculatedBookValue.CurrentBookValue != 1100)
      {
        Assert.AreEqual(1100, calculatedBookValue.CurrentBookValue);
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    #endregion

    #region Processing Depreciation
    [TestMethod]
    [TestCategory("FixedAssetsTest")]
    public void AddNewFixedAssetTest_Valid_FullyDepreciateSL()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.FullyDepreciateSL });
      fixedAssetVM.CurrentViewMode = ViewMode.AddMode;
      fixedAssetVM.SaveCommand.Execute(null);
      // The remaining 20 is expected to be written off to zero within the processed period, as the
      // assertion below checks.
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear.AddMonths(2).LastOfMonth());

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(savedFixedAsset.AssetID, savedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);
      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Asset book value is not zero.");
      }

      if (savedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, savedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    #endregion

    #region Adjust Asset Value
    [TestMethod]
    [TestCategory("FixedAssets")]
    public void AdjustAsset_Valid_PurchaseValueIncrease()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic});
      fixedAssetVM.SaveCommand.Execute(null);
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      // The adjustment view model edits the asset object read back from the store, and
      // AdjustAssetCommand saves that change.
      AssetAdjustmentViewModel adjustAssetVM = new AssetAdjustmentViewModel();
      adjustAssetVM.CurrentAsset = savedFixedAsset;
      adjustAssetVM.CurrentAsset.PurchaseValue = 1000;
      adjustAssetVM.AdjustAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (calculatedBookValue.CurrentBookValue != 1000)
      {
        Assert.AreEqual(1000, calculatedBookValue.CurrentBookValue, "Asset book value is not $1000");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssets")]
    public void AdjustAsset_Valid_AccDepnIncrease()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL });
      fixedAssetVM.SaveCommand.Execute(null);
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      AssetAdjustmentViewModel adjustAssetVM = new AssetAdjustmentViewModel();
      adjustAssetVM.CurrentAsset = savedFixedAsset;
      adjustAssetVM.CurrentAsset.AssetDepreciations[0].AccumulatedDepreciation = 60;
      adjustAssetVM.AdjustAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (calculatedBookValue.CurrentBookValue != 40)
      {
        Assert.AreEqual(40, calculatedBookValue.CurrentBookValue, "Asset book value is not $40");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    
    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void AdjustAsset_Valid_CurrentYearDepnIncrease()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic, FixedAssetSpec.AccDepnAccountingSL, FixedAssetSpec.AdjustCurrentYearDepn });
      fixedAssetVM.SaveCommand.Execute(null);
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      AssetAdjustmentViewModel adjustAssetVM = new AssetAdjustmentViewModel();
      adjustAssetVM.CurrentAsset = savedFixedAsset;
      adjustAssetVM.CurrentAsset.AssetDepreciations[0].CurrentYearDepreciation = 20;
      adjustAssetVM.AdjustAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (calculatedBookValue.CurrentBookValue != 50)
      {
        Assert.AreEqual(50, calculatedBookValue.CurrentBookValue);
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    #endregion

    #region Selling Assets
    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void SellAsset_Valid_NoDepnGain()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.SaveCommand.Execute(null);
      
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      SellAssetViewModel sellAssetVM = new SellAssetViewModel();
      // The responder is queued before SellAssetCommand runs so that the prompt raised during the
      // sale finds an answer waiting.
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);
      sellAssetVM.EntityResult = savedFixedAsset;
      sellAssetVM.Value.DataValue = 1000;
      // Purchase is three months into the year, so the sale falls six months in, in October for an
      // April start.
      sellAssetVM.DateOfSale.DataValue = savedFixedAsset.PurchaseDate.AddMonths(3);
      sellAssetVM.SellAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(savedFixedAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      // The stored SoldDate must equal the date given to the view model exactly.
      if (savedFixedAsset.PurchaseDate.AddMonths(3) != updatedFixedAsset.SoldDate)
      {
        Assert.AreEqual(savedFixedAsset.PurchaseDate.AddMonths(3), updatedFixedAsset.SoldDate);
      }

      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Current Book Value");
      }

      if (calculatedBookValue.LossOnSale != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.LossOnSale, "There was a loss when there should have been a gain");
      }

      // 900 is the sale value 1000 less the purchase value 100.
      if (calculatedBookValue.GainOnSale != 900)
      {
        Assert.AreEqual(900, calculatedBookValue.GainOnSale, "Gain on Sale");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void SellAsset_Valid_AutoDepreciateGain()
    {
      CreateInitialFixedAssetData();
      // Adds one more second of pause after the one at the end of CreateInitialFixedAssetData.
      System.Threading.Thread.Sleep(1000);

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.SaveCommand.Execute(null);

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      SellAssetViewModel sellAssetVM = new SellAssetViewModel();
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      sellAssetVM.EntityResult = savedFixedAsset;
      sellAssetVM.Value.DataValue = 1000;
      sellAssetVM.DateOfSale.DataValue = savedFixedAsset.PurchaseDate.AddMonths(3);
      sellAssetVM.SellAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(savedFixedAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (savedFixedAsset.PurchaseDate.AddMonths(3) != updatedFixedAsset.SoldDate)
      {
        Assert.AreEqual(savedFixedAsset.PurchaseDate.AddMonths(3), updatedFixedAsset.SoldDate);
      }

      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Current Book Value");
      }

      if (calculatedBookValue.LossOnSale != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.LossOnSale, "There was a loss when there should have been a gain");
      }

      if (calculatedBookValue.GainOnSale != 900)
      {
        Assert.AreEqual(900, calculatedBookValue.GainOnSale, "Gain on Sale");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void SellAsset_Valid_NoDepnLoss()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.SaveCommand.Execute(null);
      
      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      SellAssetViewModel sellAssetVM = new SellAssetViewModel();
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.No);
      sellAssetVM.EntityResult = savedFixedAsset;
      sellAssetVM.Value.DataValue = 30;
      sellAssetVM.DateOfSale.DataValue = savedFixedAsset.PurchaseDate.AddMonths(3);
      sellAssetVM.SellAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(savedFixedAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (savedFixedAsset.PurchaseDate.AddMonths(3) != updatedFixedAsset.SoldDate)
      {
        Assert.AreEqual(savedFixedAsset.PurchaseDate.AddMonths(3), updatedFixedAsset.SoldDate);
      }

      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Current Book Value");
      }

      if (calculatedBookValue.GainOnSale != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.GainOnSale, "There was a gain when there should have been a loss");
      }

      // 70 is the purchase value 100 less the sale value 30.
      if (calculatedBookValue.LossOnSale != 70)
      {
        Assert.AreEqual(70, calculatedBookValue.LossOnSale, "Loss on Sale");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void SellAsset_Valid_AutoDepreciateLoss()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      fixedAssetVM.SaveCommand.Execute(null);

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      SellAssetViewModel sellAssetVM = new SellAssetViewModel();
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      sellAssetVM.EntityResult = savedFixedAsset;
      sellAssetVM.Value.DataValue = 30;
      sellAssetVM.DateOfSale.DataValue = savedFixedAsset.PurchaseDate.AddMonths(3);
      sellAssetVM.SellAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(savedFixedAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (savedFixedAsset.PurchaseDate.AddMonths(3) != updatedFixedAsset.SoldDate)
      {
        Assert.AreEqual(savedFixedAsset.PurchaseDate.AddMonths(3), updatedFixedAsset.SoldDate);
      }

      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Current Book Value");
      }

      if (calculatedBookValue.GainOnSale != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.GainOnSale, "There was a gain when there should have been a loss.");
      }

      if (calculatedBookValue.LossOnSale != 70)
      {
        Assert.AreEqual(70, calculatedBookValue.LossOnSale, "Loss on Sale");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }

    [TestMethod]
    [TestCategory("FixedAssetsTest2")]
    public void SellAsset_Valid_AfterTwoYearsWithDepreciationForZeroValue()
    {
      CreateInitialFixedAssetData();

      AddEditFixedAssetViewModel fixedAssetVM = new AddEditFixedAssetViewModel();
      // The first year is kept in a local because the settings context is reloaded later and
      // reports the next year once the close succeeds.
      var initialFinanciallYear = fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear;
      BuildNewFixedAsset(fixedAssetVM, null, new List<FixedAssetSpec> { FixedAssetSpec.Basic });
      // Purchase date and value are set through the view model's input fields after
      // BuildNewFixedAsset. They replace Basic's July date and value of 100, and the save is
      // expected to store 10000.
      fixedAssetVM.PurchaseDate.DataValue = fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear;
      fixedAssetVM.PurchaseValue.DataValue = 10000;
      fixedAssetVM.SaveCommand.Execute(null);

      var savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      if (savedFixedAsset.AssetDepreciations[0].CurrentBookValue != 10000)
      {
        Assert.AreEqual(10000, savedFixedAsset.AssetDepreciations[0].CurrentBookValue, "Initial saved purchase value was incorrect.");
      }

      // A full first year on a 0.1 straight-line rate brings 10000 down, and the test expects
      // 9000.04.
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(initialFinanciallYear.AddMonths(11).LastOfMonth());
      savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      if (savedFixedAsset.AssetDepreciations[0].CurrentBookValue != 9000.04)
      {
        Assert.AreEqual(9000.04, savedFixedAsset.AssetDepreciations[0].CurrentBookValue, "The first year's processed depn book value was incorrect.");
      }

      // Queues answers for the year-close prompts in order: three Yes prompts, one OK/Cancel and
      // one dialog result of true. A missing responder would leave a prompt with no queued answer.
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      testMessageBoxService.ShowOkCancelResponders.Enqueue(() => CustomDialogResults.OK);
      testUIVservice.ShowDialogResultResponders.Enqueue(() => { return true; });
      // Closes the financial year through a mediator message rather than a direct call, so it runs
      // in whichever colleague is registered for that message.
      Mediator.Instance.NotifyColleagues("Financial.CloseFinancialYear", true);
      // Nulling the context makes the next read pick up the financial year written by the close.
      fixedAssetVM.CurrentApplicationSettingContext = null;
      if (fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear != initialFinanciallYear.AddYears(1))
      {
        Assert.AreEqual(initialFinanciallYear.AddYears(1), fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear, "The financial year was not closed off correctly.");
      }
      else
      {
        // The year has moved on by one, so this records the new year's start as the base for the
        // second processing run and the sale date.
        initialFinanciallYear = fixedAssetVM.CurrentApplicationSettingContext.System_FinancialYear;
      }

      // Processes the whole second year, to its last day in March.
      fixedAssetVM.CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(initialFinanciallYear.AddMonths(11).LastOfMonth());
      savedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(fixedAssetVM.CurrentAsset.AssetCode);
      // Captured before the sale, so it is not affected by what the sale changes.
      var savedBookValue = savedFixedAsset.AssetDepreciations[0].CurrentBookValue;

      SellAssetViewModel sellAssetVM = new SellAssetViewModel();
      testMessageBoxService.ShowYesNoResponders.Enqueue(() => CustomDialogResults.Yes);
      sellAssetVM.EntityResult = savedFixedAsset;
      // A zero sale value means the whole remaining book value is expected as a loss.
      sellAssetVM.Value.DataValue = 0;
      // The sale date is three months into the second year, which falls within the period just
      // depreciated.
      sellAssetVM.DateOfSale.DataValue = initialFinanciallYear.AddMonths(3);
      sellAssetVM.SellAssetCommand.Execute(null);
      var updatedFixedAsset = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.GetFixedAssetByAssetCode(savedFixedAsset.AssetCode);
      var calculatedBookValue = fixedAssetVM.CurrentClientHelper.ClientFixedAsset.CalculateBookValue(updatedFixedAsset.AssetID, updatedFixedAsset.AssetDepreciations[0].Depreciation.LookupID);

      if (initialFinanciallYear.AddMonths(3) != updatedFixedAsset.SoldDate)
      {
        Assert.AreEqual(initialFinanciallYear.AddMonths(3), updatedFixedAsset.SoldDate);
      }

      if (calculatedBookValue.CurrentBookValue != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.CurrentBookValue, "Current Book Value");
      }

      if (calculatedBookValue.GainOnSale != 0)
      {
        Assert.AreEqual(0, calculatedBookValue.GainOnSale, "There was a gain when there should have been a loss.");
      }

      // The expected loss, 9000.04, is the same figure asserted after the first year's processing.
      if (calculatedBookValue.LossOnSale != 9000.04)
      {
        Assert.AreEqual(9000.04, calculatedBookValue.LossOnSale, "Loss on Sale");
      }

      if (updatedFixedAsset.AssetDepreciations[0].CurrentBookValue != calculatedBookValue.CurrentBookValue)
      {
        Assert.AreEqual(calculatedBookValue.CurrentBookValue, updatedFixedAsset.AssetDepreciations[0].CurrentBookValue);
      }
    }
    #endregion
  }
}
