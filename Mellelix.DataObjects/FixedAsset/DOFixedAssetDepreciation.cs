using System;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Bases;

namespace Mellelix.DataObjects.FixedAsset
{
    /// <summary>An asset's depreciation in one book.</summary>
    public partial class DOFixedAssetDepreciation : DOBase
    {
        public int FixedAssetDepreciationID { get; set; }
        public int AssetID { get; set; }
        /// <summary>The depreciation book.</summary>
        public DOLookup Depreciation { get; set; }
        public DepreciationType DepreciationType { get; set; }
        /// <summary>The yearly rate, 0.1 for 10%.</summary>
        public double DepreciationRate { get; set; }
        /// <summary>Depreciation of the years before the current financial year.</summary>
        public double AccumulatedDepreciation { get; set; }
        public double CurrentYearDepreciation { get; set; }
        /// <summary>The first day of the last month depreciated.</summary>
        public DateTime? CurrentYearMonth { get; set; }
        public double CurrentBookValue { get; set; }
    }
}
