using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>Corrects an asset's cost and depreciation as edited on the asset.</summary>
    public class AssetAdjustmentViewModel : InfViewModelBase
    {
        public AssetAdjustmentViewModel()
        {
            AdjustAssetCommand = new SimpleCommand(x => CurrentClientHelper.ClientFixedAsset.SaveFixedAsset(CurrentAsset));
        }

        public DOFixedAsset CurrentAsset { get; set; }

        public ICommand AdjustAssetCommand { get; }
    }
}
