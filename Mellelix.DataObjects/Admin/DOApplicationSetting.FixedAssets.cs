using System;

namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>The first day of the current financial year.</summary>
        public DateTime System_FinancialYear { get; set; }
        public string FixedAsset_AssetAdjustGLID { get; set; }
        public string FixedAsset_GainOnSaleGLID { get; set; }
        public string FixedAsset_LossOnSaleGLID { get; set; }
    }
}
