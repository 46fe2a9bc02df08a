/*
 * Holds one fixed asset: its code, the IDs of its type, location and group, its quantity, its
 * purchase and sale figures, and its depreciation rows.
 */
using System;
using System.Collections.Generic;

namespace Mellelix.DataObjects.FixedAsset
{
    public partial class DOFixedAsset : DOBase
    {
        [Key]
        public int AssetID { get; set; }
        public string AssetCode { get; set; }
        public int AssetTypeID { get; set; }
        public int AssetLocationID { get; set; }
        public int GroupID { get; set; }
        public int Quantity { get; set; }
        /// <summary>The asset's cost, increases included.</summary>
        public double PurchaseValue { get; set; }
        public DateTime PurchaseDate { get; set; }
        /// <summary>
        /// Null while no sale date is recorded; SaleValue sits beside it as a plain number.
        /// </summary>
        public DateTime? SoldDate { get; set; }
        public double SaleValue { get; set; }
        /// <summary>One row per depreciation book; stored in their own table.</summary>
        public List<DOFixedAssetDepreciation> AssetDepreciations { get; set; }
    }
}
