namespace Mellelix.DataObjects.FixedAsset
{
    /// <summary>The GL codes of one asset type at one location.</summary>
    public partial class DOFixedAssetTypeLoc : DOBase
    {
        public int FixedAssetTypeLocID { get; set; }
        public int FixedAssetTypeID { get; set; }
        public int FixedAssetLocationID { get; set; }
        public string AssetGLID { get; set; }
        public string ExpenseDepGLID { get; set; }
        public string AccumDepGLID { get; set; }
    }
}
