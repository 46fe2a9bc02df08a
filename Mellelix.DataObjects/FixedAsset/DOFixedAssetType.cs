namespace Mellelix.DataObjects.FixedAsset
{
    public partial class DOFixedAssetType : DOBase
    {
        public int FixedAssetTypeID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string AssetGLID { get; set; }
        public string ExpenseDepGLID { get; set; }
        public string AccumDepGLID { get; set; }
        /// <summary>Whether depreciation may be claimed in the year an asset of this type is sold.</summary>
        public bool CanClaimDepInYOS { get; set; }
        public int Category { get; set; }
    }
}
