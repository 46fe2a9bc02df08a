using System;

namespace Mellelix.DataObjects.FixedAsset
{
    /// <summary>The depreciation charged for one month in one depreciation row, so that it can be reversed.</summary>
    public partial class DOFixedAssetDepreciationEntry : DOBase
    {
        public int FixedAssetDepreciationEntryID { get; set; }
        public int FixedAssetDepreciationID { get; set; }
        /// <summary>The first day of the month charged.</summary>
        public DateTime Period { get; set; }
        public double Amount { get; set; }
    }
}
