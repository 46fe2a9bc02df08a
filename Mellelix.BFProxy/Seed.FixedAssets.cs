/*
 * Seeds one default fixed-asset location, one group left at its defaults, and a single
 * depreciation-book lookup.
 */
using Mellelix.DataObjects.Bases;
using Mellelix.DataObjects.FixedAsset;

namespace Mellelix.BFProxy
{
    public static partial class Seed
    {
        static partial void FillFixedAssets(DataStore db)
        {
            db.Insert(new DOFixedAssetLocation { Name = "Default", Description = "Default" });
            db.Insert(new DOFixedAssetGroup());
            db.Insert(new DOLookup { LookupType = "DepreciationBook" });
        }
    }
}
