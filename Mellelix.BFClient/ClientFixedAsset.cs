using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Bases;
using Mellelix.DataObjects.FixedAsset;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFClient
{
    /// <summary>
    /// The fixed-asset rules: types, locations and their GL codes, assets, monthly depreciation, increases, sales
    /// and the year close. Depreciation is charged per calendar month and recorded per month, so that it can be
    /// reversed from a month on and charged again.
    /// </summary>
    public partial class ClientFixedAsset
    {
        private const string DepreciationBook = "DepreciationBook";

        private readonly ClientHelper helper;

        public ClientFixedAsset(ClientHelper helper)
        {
            this.helper = helper;
        }

        private DateTime FinancialYear
        {
            get { return helper.ClientSecurity.GetApplicationSettings().System_FinancialYear; }
        }

        #region Types, locations and groups

        public DOFixedAssetType CreateFixedAssetType()
        {
            return new DOFixedAssetType();
        }

        public List<DOFixedAssetType> GetFixedAssetTypes()
        {
            return helper.Store.Query<DOFixedAssetType>();
        }

        public DOFixedAssetType GetFixedAssetTypeByID(int fixedAssetTypeID)
        {
            return helper.Store.Find<DOFixedAssetType>(fixedAssetTypeID);
        }

        /// <summary>Inserts or updates the type. updateTypeLocations is not acted on: the type-location rows keep their own GL codes.</summary>
        public DOFixedAssetType SaveFixedAssetType(DOFixedAssetType type, bool updateTypeLocations)
        {
            return helper.Store.Save(type);
        }

        /// <summary>Deletes the type and its type-location rows.</summary>
        public void PurgeFixedAssetType(DOFixedAssetType type)
        {
            foreach (DOFixedAssetTypeLoc typeLoc in helper.Store.Query<DOFixedAssetTypeLoc>(x => x.FixedAssetTypeID == type.FixedAssetTypeID))
                helper.Store.Delete(typeLoc);
            helper.Store.Delete(type);
        }

        public DOFixedAssetLocation CreateFixedAssetLocation()
        {
            return new DOFixedAssetLocation();
        }

        /// <summary>The locations in the order they were added; sortByDescription is not acted on.</summary>
        public List<DOFixedAssetLocation> GetFixedAssetLocations(bool sortByDescription)
        {
            return helper.Store.Query<DOFixedAssetLocation>();
        }

        public DOFixedAssetLocation SaveFixedAssetLocation(DOFixedAssetLocation location)
        {
            return helper.Store.Save(location);
        }

        /// <summary>Deletes the location and its type-location rows.</summary>
        public void PurgeFixedAssetLocation(DOFixedAssetLocation location)
        {
            foreach (DOFixedAssetTypeLoc typeLoc in helper.Store.Query<DOFixedAssetTypeLoc>(x => x.FixedAssetLocationID == location.FixedAssetLocationID))
                helper.Store.Delete(typeLoc);
            helper.Store.Delete(location);
        }

        /// <summary>The type's row for every location; a location that has none yet gets a new, unsaved row.</summary>
        public List<DOFixedAssetTypeLoc> GetFixedAssetTypeLocations(int fixedAssetTypeID)
        {
            List<DOFixedAssetTypeLoc> stored = helper.Store.Query<DOFixedAssetTypeLoc>(x => x.FixedAssetTypeID == fixedAssetTypeID);
            return GetFixedAssetLocations(false)
                .Select(location => stored.FirstOrDefault(x => x.FixedAssetLocationID == location.FixedAssetLocationID)
                    ?? new DOFixedAssetTypeLoc { FixedAssetTypeID = fixedAssetTypeID, FixedAssetLocationID = location.FixedAssetLocationID })
                .ToList();
        }

        public DOFixedAssetTypeLoc SaveFixedAssetTypeLocation(DOFixedAssetTypeLoc typeLoc)
        {
            return helper.Store.Save(typeLoc);
        }

        public List<DOFixedAssetGroup> GetFixedAssetGroups()
        {
            return helper.Store.Query<DOFixedAssetGroup>();
        }

        #endregion

        #region Assets

        /// <summary>A new asset with a depreciation row for every depreciation book.</summary>
        public DOFixedAsset CreateFixedAsset()
        {
            return new DOFixedAsset
            {
                AssetDepreciations = helper.Store.Query<DOLookup>(x => x.LookupType == DepreciationBook)
                    .Select(book => new DOFixedAssetDepreciation { Depreciation = book })
                    .ToList()
            };
        }

        public DOFixedAsset GetFixedAssetByAssetCode(string assetCode)
        {
            return GetFixedAssets(x => x.AssetCode == assetCode).SingleOrDefault();
        }

        public DOFixedAsset GetFixedAssetByID(int assetID)
        {
            return GetFixedAssets(x => x.AssetID == assetID).SingleOrDefault();
        }

        /// <summary>The assets that match, each with its depreciation rows.</summary>
        private List<DOFixedAsset> GetFixedAssets(Func<DOFixedAsset, bool> where)
        {
            List<DOFixedAsset> assets = helper.Store.Query(where);
            foreach (DOFixedAsset asset in assets)
                asset.AssetDepreciations = helper.Store.Query<DOFixedAssetDepreciation>(x => x.AssetID == asset.AssetID);
            return assets;
        }

        /// <summary>Inserts or updates the asset and its depreciation rows, storing each row's book value.</summary>
        public DOFixedAsset SaveFixedAsset(DOFixedAsset asset)
        {
            DOFixedAsset row = (DOFixedAsset)asset.Clone();
            row.AssetDepreciations = null;
            asset.AssetID = helper.Store.Save(row).AssetID;

            foreach (DOFixedAssetDepreciation depreciation in asset.AssetDepreciations)
            {
                depreciation.AssetID = asset.AssetID;
                depreciation.CurrentBookValue = BookValue(asset, depreciation).CurrentBookValue;
                helper.Store.Save(depreciation);
            }
            return asset;
        }

        /// <summary>Whether a depreciation row's method differs from the stored one.</summary>
        public bool DepreciationTypeChanged(DOFixedAsset asset)
        {
            return asset.AssetDepreciations.Any(x => x.FixedAssetDepreciationID != 0
                && helper.Store.Find<DOFixedAssetDepreciation>(x.FixedAssetDepreciationID).DepreciationType != x.DepreciationType);
        }

        /// <summary>Reverses this year's depreciation of a saved asset and charges the same months again with its current method.</summary>
        public void RecalculateDepreciation(DOFixedAsset asset)
        {
            foreach (DOFixedAssetDepreciation depreciation in asset.AssetDepreciations)
                Redepreciate(asset, depreciation, FinancialYear);
            SaveFixedAsset(asset);
        }

        public FixedAssetBookValue CalculateBookValue(int assetID, int depreciationLookupID)
        {
            DOFixedAsset asset = GetFixedAssetByID(assetID);
            return BookValue(asset, asset.AssetDepreciations.Single(x => x.Depreciation.LookupID == depreciationLookupID));
        }

        /// <summary>Cost less depreciation; once sold, the book value is 0 and the book value at the sale gives the gain or loss.</summary>
        private static FixedAssetBookValue BookValue(DOFixedAsset asset, DOFixedAssetDepreciation depreciation)
        {
            double bookValue = Math.Round(asset.PurchaseValue - depreciation.AccumulatedDepreciation - depreciation.CurrentYearDepreciation, 2);
            if (asset.SoldDate == null)
                return new FixedAssetBookValue { CurrentBookValue = bookValue };
            return new FixedAssetBookValue
            {
                GainOnSale = Math.Max(0, Math.Round(asset.SaleValue - bookValue, 2)),
                LossOnSale = Math.Max(0, Math.Round(bookValue - asset.SaleValue, 2))
            };
        }

        /// <summary>Adds the value to the asset's cost from the date's month on: depreciation charged from that month is charged again on the new cost.</summary>
        public void IncreaseAssetValue(DOFixedAsset asset, double value, DateTime date)
        {
            asset.PurchaseValue = Math.Round(asset.PurchaseValue + value, 2);
            foreach (DOFixedAssetDepreciation depreciation in asset.AssetDepreciations)
                Redepreciate(asset, depreciation, date.FirstOfMonth());
            SaveFixedAsset(asset);
        }

        /// <summary>
        /// Sells the asset. Bringing the depreciation up to the sale leaves, for the year of the sale, the months up
        /// to the sale when the asset type may claim depreciation in that year, and none when it may not.
        /// </summary>
        public void SellFixedAsset(DOFixedAsset asset, double saleValue, DateTime saleDate, bool depreciateToSaleDate)
        {
            if (depreciateToSaleDate)
            {
                bool canClaim = GetFixedAssetTypeByID(asset.AssetTypeID).CanClaimDepInYOS;
                foreach (DOFixedAssetDepreciation depreciation in asset.AssetDepreciations)
                {
                    Reverse(depreciation, canClaim ? saleDate.FirstOfMonth().AddMonths(1) : FinancialYear);
                    if (canClaim)
                        Depreciate(asset, depreciation, saleDate);
                }
            }
            asset.SoldDate = saleDate;
            asset.SaleValue = saleValue;
            SaveFixedAsset(asset);
        }

        #endregion

        #region Depreciation

        /// <summary>Charges every unsold asset's depreciation for the months of this financial year up to the date's month.</summary>
        public void ProcessDepreciation(DateTime processTo)
        {
            foreach (DOFixedAsset asset in GetFixedAssets(x => x.SoldDate == null))
            {
                foreach (DOFixedAssetDepreciation depreciation in asset.AssetDepreciations)
                    Depreciate(asset, depreciation, processTo);
                SaveFixedAsset(asset);
            }
        }

        /// <summary>
        /// Charges each month after the last one depreciated (from the later of the year start and the purchase
        /// month) up to the date's month. The last charge is limited to the book value left.
        /// </summary>
        private void Depreciate(DOFixedAsset asset, DOFixedAssetDepreciation depreciation, DateTime processTo)
        {
            DateTime month = new[] { FinancialYear, asset.PurchaseDate.FirstOfMonth() }.Max();
            if (depreciation.CurrentYearMonth >= month)
                month = depreciation.CurrentYearMonth.Value.AddMonths(1);

            for (; month <= processTo; month = month.AddMonths(1))
            {
                double amount = Math.Min(MonthlyCharge(asset, depreciation), BookValue(asset, depreciation).CurrentBookValue);
                if (amount <= 0)
                    break;
                depreciation.CurrentYearDepreciation = Math.Round(depreciation.CurrentYearDepreciation + amount, 2);
                depreciation.CurrentYearMonth = month;
                helper.Store.Insert(new DOFixedAssetDepreciationEntry { FixedAssetDepreciationID = depreciation.FixedAssetDepreciationID, Period = month, Amount = amount });
            }
        }

        /// <summary>Straight line: a twelfth of the yearly rate on cost. Diminishing value: on the book value at the start of the year.</summary>
        private static double MonthlyCharge(DOFixedAsset asset, DOFixedAssetDepreciation depreciation)
        {
            double basis = depreciation.DepreciationType == DepreciationType.SL
                ? asset.PurchaseValue
                : asset.PurchaseValue - depreciation.AccumulatedDepreciation;
            return Math.Round(basis * depreciation.DepreciationRate / 12, 2);
        }

        /// <summary>Takes back the depreciation charged for the months from the given one on.</summary>
        private void Reverse(DOFixedAssetDepreciation depreciation, DateTime fromMonth)
        {
            foreach (DOFixedAssetDepreciationEntry entry in helper.Store.Query<DOFixedAssetDepreciationEntry>(x => x.FixedAssetDepreciationID == depreciation.FixedAssetDepreciationID && x.Period >= fromMonth))
            {
                depreciation.CurrentYearDepreciation = Math.Round(depreciation.CurrentYearDepreciation - entry.Amount, 2);
                helper.Store.Delete(entry);
            }
            if (depreciation.CurrentYearMonth >= fromMonth)
                depreciation.CurrentYearMonth = fromMonth.AddMonths(-1);
        }

        /// <summary>Reverses the months from the given one on and charges them again as they stand now.</summary>
        private void Redepreciate(DOFixedAsset asset, DOFixedAssetDepreciation depreciation, DateTime fromMonth)
        {
            DateTime? lastMonth = depreciation.CurrentYearMonth;
            Reverse(depreciation, fromMonth);
            if (lastMonth >= fromMonth)
                Depreciate(asset, depreciation, lastMonth.Value);
        }

        /// <summary>
        /// Moves this year's depreciation of every asset into accumulated depreciation, where it can no longer be
        /// reversed month by month, and starts the new financial year.
        /// </summary>
        public void CloseFinancialYear(DateTime newFinancialYear)
        {
            foreach (DOFixedAssetDepreciationEntry entry in helper.Store.Query<DOFixedAssetDepreciationEntry>())
                helper.Store.Delete(entry);
            foreach (DOFixedAssetDepreciation depreciation in helper.Store.Query<DOFixedAssetDepreciation>())
            {
                depreciation.AccumulatedDepreciation = Math.Round(depreciation.AccumulatedDepreciation + depreciation.CurrentYearDepreciation, 2);
                depreciation.CurrentYearDepreciation = 0;
                helper.Store.Update(depreciation);
            }
            DOApplicationSetting settings = helper.ClientSecurity.GetApplicationSettings();
            settings.System_FinancialYear = newFinancialYear;
            helper.ClientSecurity.SaveApplicationSettings(settings);
        }

        #endregion
    }
}
