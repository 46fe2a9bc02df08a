/*
 * Handles asset types the way AssetLocationViewModel handles locations. It loads an observable
 * list once from the server, adds and edits through a shared FixedAssetGLCodeViewModel dialog, and
 * purges the selected type. After each save, the type the server returns goes into the list and
 * becomes the selection. Editing and purging need a selected type.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Lists the asset types; adds, edits (in the GL-code dialog) and purges them.</summary>
    public class AssetTypeViewModel : InfViewModelBase
    {
        /// <summary>
        /// Reused for every add and edit; only CurrentAssetType is set here, so the dialog works on
        /// a type.
        /// </summary>
        public FixedAssetGLCodeViewModel _fixedAssetGLCodeViewModel = new FixedAssetGLCodeViewModel();

        public AssetTypeViewModel()
        {
            AssetTypes = new ObservableCollection<DOFixedAssetType>(CurrentClientHelper.ClientFixedAsset.GetFixedAssetTypes());
            AddFixedAssetTypeCommand = new SimpleCommand(x => AddFixedAssetType());
            EditFixedAssetTypeCommand = new SimpleCommand(x => EditFixedAssetType(), x => SelectedAssetType != null);
            PurgeFixedAssetTypeCommand = new SimpleCommand(x => PurgeFixedAssetType(), x => SelectedAssetType != null);
        }

        public ObservableCollection<DOFixedAssetType> AssetTypes { get; }

        public DOFixedAssetType SelectedAssetType { get; set; }

        public ICommand AddFixedAssetTypeCommand { get; }

        public ICommand EditFixedAssetTypeCommand { get; }

        public ICommand PurgeFixedAssetTypeCommand { get; }

        private void AddFixedAssetType()
        {
            // The server creates the blank type, and a dialog result other than true discards it
            // without saving.
            _fixedAssetGLCodeViewModel.CurrentAssetType = CurrentClientHelper.ClientFixedAsset.CreateFixedAssetType();
            if (_uiVisualizerService.ShowDialog("FixedAssetGLCodeView", _fixedAssetGLCodeViewModel) != true)
                return;
            // SaveFixedAssetType is passed false for both add and edit, and the returned type is
            // the one listed.
            DOFixedAssetType type = CurrentClientHelper.ClientFixedAsset.SaveFixedAssetType(_fixedAssetGLCodeViewModel.CurrentAssetType, false);
            AssetTypes.Add(type);
            SelectedAssetType = type;
        }

        /// <summary>Edits a copy of the selected type, which replaces it once saved.</summary>
        private void EditFixedAssetType()
        {
            // Cloning keeps a cancelled edit from changing the listed type.
            _fixedAssetGLCodeViewModel.CurrentAssetType = (DOFixedAssetType)SelectedAssetType.Clone();
            if (_uiVisualizerService.ShowDialog("FixedAssetGLCodeView", _fixedAssetGLCodeViewModel) != true)
                return;
            DOFixedAssetType type = CurrentClientHelper.ClientFixedAsset.SaveFixedAssetType(_fixedAssetGLCodeViewModel.CurrentAssetType, false);
            // Replacing at the old index keeps the type's place; IndexOf needs the selection to
            // still be in the list.
            AssetTypes[AssetTypes.IndexOf(SelectedAssetType)] = type;
            SelectedAssetType = type;
        }

        private void PurgeFixedAssetType()
        {
            // The purge runs on the server before the list changes, so if it throws, the list and
            // the selection stay as they were.
            CurrentClientHelper.ClientFixedAsset.PurgeFixedAssetType(SelectedAssetType);
            AssetTypes.Remove(SelectedAssetType);
            SelectedAssetType = null;
        }
    }
}
