/*
 * Lists the asset types and, for the selected type, its per-location rows in an
 * ObservableCollectionWrapper, whose current item is the row to edit. Picking a type replaces the
 * wrapper with a fresh one read from the server. Its current item therefore resets to the first
 * row, or to none when the type has no rows. Editing opens a dialog on the current row itself and
 * saves it only if the dialog returns true.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.ViewModels.Helpers;

namespace Mellelix.ViewModels
{
    /// <summary>The GL codes of the selected asset type at each location.</summary>
    public class AssetTypeLocationViewModel : InfViewModelBase
    {
        private DOFixedAssetType selectedAssetType;

        public AssetTypeLocationViewModel()
        {
            AssetTypes = CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypes();
            // ?. keeps the command disabled both before any type is chosen and when the chosen
            // type has no rows.
            EditFixedAssetTypeLocCommand = new SimpleCommand(x => EditFixedAssetTypeLoc(), x => AssetTypeLocations?.CurrentItem != null);
        }

        public List<DOFixedAssetType> AssetTypes { get; }

        /// <summary>Selecting a type loads its row for every location.</summary>
        public DOFixedAssetType SelectedAssetType
        {
            get { return selectedAssetType; }
            set
            {
                selectedAssetType = value;
                // Expects a non-null type, since value.FixedAssetTypeID is read at once.
                AssetTypeLocations = new ObservableCollectionWrapper<DOFixedAssetTypeLoc>(CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypeLocations(value.FixedAssetTypeID));
                NotifyPropertyChanged(nameof(AssetTypeLocations));
            }
        }

        public ObservableCollectionWrapper<DOFixedAssetTypeLoc> AssetTypeLocations { get; private set; }

        public ICommand EditFixedAssetTypeLocCommand { get; }

        private void EditFixedAssetTypeLoc()
        {
            DOFixedAssetTypeLoc typeLoc = AssetTypeLocations.CurrentItem;
            // Any result other than true, whether cancel or close, skips the save.
            if (_uiVisualizerService.ShowDialog("FixedAssetTypeLocView", typeLoc) == true)
                CurrentClientHelper.ClientFixedAsset.SaveFixedAssetTypeLocation(typeLoc);
        }
    }
}
