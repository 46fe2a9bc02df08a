/*
 * Reads the location, type and group lists once, when constructed, and then edits one asset.
 * Setting CurrentAsset copies its purchase date and value into DataWrapper fields and wraps each
 * depreciation row in its own view model. Saving writes the wrapper values back onto the asset. It
 * then asks the server whether the depreciation method changed, saves the asset, and recalculates
 * only if the user agreed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Adds or edits a fixed asset and its depreciation in each book.</summary>
    public class AddEditFixedAssetViewModel : InfViewModelBase
    {
        private DOFixedAsset currentAsset;

        public AddEditFixedAssetViewModel()
        {
            // These are plain lists read once, so later changes to locations, types or groups
            // don't show until a new instance is made.
            AssetLocations = CurrentClientHelper.ClientFixedAsset.GetFixedAssetLocations(false);
            AssetTypes = CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypes();
            AssetGroups = CurrentClientHelper.ClientFixedAsset.GetFixedAssetGroups();
            SaveCommand = new SimpleCommand(x => Save());
        }

        public List<DOFixedAssetLocation> AssetLocations { get; }

        public List<DOFixedAssetType> AssetTypes { get; }

        public List<DOFixedAssetGroup> AssetGroups { get; }

        public ViewMode CurrentViewMode { get; set; }

        public DataWrapper<DateTime> PurchaseDate { get; } = new DataWrapper<DateTime>();

        public DataWrapper<double> PurchaseValue { get; } = new DataWrapper<double>();

        public ObservableCollection<AssetDepreciationViewModel> DepreciationVMs { get; private set; }

        /// <summary>Setting the asset fills the editable fields and a view model for each depreciation row.</summary>
        public DOFixedAsset CurrentAsset
        {
            get { return currentAsset; }
            set
            {
                // The setter expects a non-null asset, since it reads value's fields straight
                // away.
                currentAsset = value;
                PurchaseDate.DataValue = value.PurchaseDate;
                PurchaseValue.DataValue = value.PurchaseValue;
                // A new collection is built each time rather than the old one refilled, which is
                // why DepreciationVMs is announced separately below.
                DepreciationVMs = new ObservableCollection<AssetDepreciationViewModel>(
                    value.AssetDepreciations.Select(x => new AssetDepreciationViewModel { CurrentDepreciation = x }));
                NotifyPropertyChanged(nameof(CurrentAsset));
                NotifyPropertyChanged(nameof(DepreciationVMs));
            }
        }

        public ICommand SaveCommand { get; }

        /// <summary>Saves the asset; when a saved asset's depreciation method has changed, asks whether to recalculate this year's depreciation.</summary>
        private void Save()
        {
            // Copied back first, so the asset sent to the server below carries the edited purchase
            // date and value.
            CurrentAsset.PurchaseDate = PurchaseDate.DataValue;
            CurrentAsset.PurchaseValue = PurchaseValue.DataValue;

            // && short-circuits, so the user is asked only when the server reports a changed
            // method; otherwise recalculate is false without a prompt.
            bool recalculate = CurrentClientHelper.ClientFixedAsset.DepreciationTypeChanged(CurrentAsset)
                && _messageBoxService.ShowYesNo("The depreciation method has changed. Recalculate this year's depreciation with the new method?") == CustomDialogResults.Yes;

            CurrentClientHelper.ClientFixedAsset.SaveFixedAsset(CurrentAsset);
            // Recalculation runs only after SaveFixedAsset has returned, so it works on the asset
            // as saved.
            if (recalculate)
                CurrentClientHelper.ClientFixedAsset.RecalculateDepreciation(CurrentAsset);
        }
    }

    /// <summary>One depreciation book of an asset.</summary>
    public class AssetDepreciationViewModel : InfViewModelBase
    {
        public DOFixedAssetDepreciation CurrentDepreciation { get; set; }
    }
}
