/*
 * Identifies a fixed asset group; only its key is held here.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public partial class DOFixedAssetGroup : DOBase
    {
        public int FixedAssetGroupID { get; set; }
    }
}
