namespace Mellelix.DataObjects.FixedAsset
{
    public partial class DOFixedAssetGroup : DOBase
    {
        public int FixedAssetGroupID { get; set; }
        public string Description { get; set; }
    }
}
