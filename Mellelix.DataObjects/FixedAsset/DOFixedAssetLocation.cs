/*
 * A place where fixed assets are kept, with its name, description, category and GL codes, which
 * are held as strings.
 */
namespace Mellelix.DataObjects.FixedAsset
{
    public partial class DOFixedAssetLocation : DOBase
    {
        public int FixedAssetLocationID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Asset types and type-location pairs carry the same three GL code fields.
        /// </summary>
        public string AssetGLID { get; set; }
        public string ExpenseDepGLID { get; set; }
        public string AccumDepGLID { get; set; }
        public int Category { get; set; }
    }
}
