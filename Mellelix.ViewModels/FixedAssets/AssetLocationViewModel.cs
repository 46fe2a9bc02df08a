/*
 * Keeps an observable list of asset locations in step with the server. Adding and editing both go
 * through one shared FixedAssetGLCodeViewModel dialog. After a save, the object the server returns
 * is what goes into the list and becomes the selection. Editing and purging need a selected
 * location.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Lists the asset locations; adds, edits (in the GL-code dialog) and purges them.</summary>
    public class AssetLocationViewModel : InfViewModelBase
    {
        /// <summary>
        /// One dialog view model is reused for every add and edit, and each call sets
        /// CurrentAssetLocation afresh before showing it.
        /// </summary>
        public FixedAssetGLCodeViewModel _fixedAssetGLCodeViewModel = new FixedAssetGLCodeViewModel();

        public AssetLocationViewModel()
        {
            Locations = new ObservableCollection<DOFixedAssetLocation>(CurrentClientHelper.ClientFixedAsset.GetFixedAssetLocations(false));
            AddFixedAssetLocationCommand = new SimpleCommand(x => AddFixedAssetLocation());
            EditFixedAssetLocationCommand = new SimpleCommand(x => EditFixedAssetLocation(), x => SelectedAssetLocation != null);
            PurgeFixedAssetLocationCommand = new SimpleCommand(x => PurgeFixedAssetLocation(), x => SelectedAssetLocation != null);
        }

        public ObservableCollection<DOFixedAssetLocation> Locations { get; }

        public DOFixedAssetLocation SelectedAssetLocation { get; set; }

        public ICommand AddFixedAssetLocationCommand { get; }

        public ICommand EditFixedAssetLocationCommand { get; }

        public ICommand PurgeFixedAssetLocationCommand { get; }

        private void AddFixedAssetLocation()
        {
            // The server creates the new location, and it is neither saved nor listed unless the
            // dialog returns true; false or null (closed) drops it.
            _fixedAssetGLCodeViewModel.CurrentAssetLocation = CurrentClientHelper.ClientFixedAsset.CreateFixedAssetLocation();
            if (_uiVisualizerService.ShowDialog("FixedAssetGLCodeView", _fixedAssetGLCodeViewModel) != true)
                return;
            // The location the server returns is added, not the edited one, so the list holds what
            // was stored.
            DOFixedAssetLocation location = CurrentClientHelper.ClientFixedAsset.SaveFixedAssetLocation(_fixedAssetGLCodeViewModel.CurrentAssetLocation);
            Locations.Add(location);
            SelectedAssetLocation = location;
        }

        /// <summary>Edits a copy of the selected location, which replaces it once saved.</summary>
        private void EditFixedAssetLocation()
        {
            // A clone is edited, so a cancelled dialog leaves the listed location unchanged.
            _fixedAssetGLCodeViewModel.CurrentAssetLocation = (DOFixedAssetLocation)SelectedAssetLocation.Clone();
            if (_uiVisualizerService.ShowDialog("FixedAssetGLCodeView", _fixedAssetGLCodeViewModel) != true)
                return;
            DOFixedAssetLocation location = CurrentClientHelper.ClientFixedAsset.SaveFixedAssetLocation(_fixedAssetGLCodeViewModel.CurrentAssetLocation);
            // The saved object replaces the old one at the same index, which keeps the list order;
            // IndexOf needs the selection to still be in the list.
            Locations[Locations.IndexOf(SelectedAssetLocation)] = location;
            SelectedAssetLocation = location;
        }

        private void PurgeFixedAssetLocation()
        {
            // The purge runs on the server first, so if it throws, the list and the selection are
            // left as they were.
            CurrentClientHelper.ClientFixedAsset.PurgeFixedAssetLocation(SelectedAssetLocation);
            Locations.Remove(SelectedAssetLocation);
            SelectedAssetLocation = null;
        }
    }
}
