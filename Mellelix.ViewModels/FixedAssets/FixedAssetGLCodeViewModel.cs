using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.ViewModels
{
    /// <summary>The dialog that edits the description and GL codes of an asset type or of an asset location.</summary>
    public class FixedAssetGLCodeViewModel : InfViewModelBase
    {
        public DOFixedAssetType CurrentAssetType { get; set; }

        public DOFixedAssetLocation CurrentAssetLocation { get; set; }
    }
}
