/*
 * Keeps the product master, pricing promotions, locations and per-location balances, reading and
 * writing everything through the helper's store. A product is stored without its promotions, and
 * then each promotion is saved on its own. Once a product is live (not deleted), it gets one info
 * row and a balance at every location. Saving a location gives a balance to every live product, so
 * whichever is saved second completes the product-location pairs. The GetOrCreate methods also
 * create a missing row on first use, which the stock movements in the other files rely on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.BFClient.Interfaces;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>The product rules: product master, pricing, locations and balances. Each area adds its own file.</summary>
    public partial class ClientProducts : IClientProducts
    {
        /// <summary>
        /// Gives access to the store, the application settings and the lookups, which every method
        /// here uses.
        /// </summary>
        private readonly ClientHelper helper;

        public ClientProducts(ClientHelper helper)
        {
            this.helper = helper;
        }

        #region Products

        /// <summary>A new product, a draft (deleted) until it is saved; with persist it is stored at once and has its ProductID.</summary>
        public DOProduct CreateProduct(bool persist)
        {
            // Starting as deleted keeps the draft out of code lookups and the duplicate-code
            // check, and SaveProduct gives it no info or balances until IsDeleted is cleared.
            DOProduct product = new DOProduct
            {
                IsDeleted = true,
                TaxGroupID = helper.ClientSecurity.GetApplicationSettings().Products_DefaultTaxGroupID
            };
            if (persist)
                helper.Store.Insert(product);
            return product;
        }

        public DOProduct GetProductByProductCode(string productCode)
        {
            // Only live products match, so a draft's or a deleted product's code returns null.
            return helper.Store.Query<DOProduct>(x => !x.IsDeleted && x.ProductCode == productCode).FirstOrDefault();
        }

        public DOProduct GetProductByProductIDLite(int productID)
        {
            // Promotions are not loaded here, unlike GetProductByProductIDFull.
            return helper.Store.Find<DOProduct>(productID);
        }

        /// <summary>The product with its pricing promotions.</summary>
        public DOProduct GetProductByProductIDFull(int productID)
        {
            DOProduct product = helper.Store.Find<DOProduct>(productID);
            if (product != null)
                product.PricingPromos = helper.Store.Query<DOProductPricingPromo>(x => x.ProductID == productID);
            return product;
        }

        public int GetProductsCount(bool excludeDeleted, bool kitsetsOnly)
        {
            // With both flags false every row is counted; with both true, only live kitsets.
            return helper.Store.Query<DOProduct>(x => (!excludeDeleted || !x.IsDeleted) && (!kitsetsOnly || x.IsKitset)).Count;
        }

        /// <summary>
        /// Stores the product (new or existing) with its loaded pricing promotions. A saved product gets its info row
        /// and a balance at every location.
        /// </summary>
        public DOProduct SaveProduct(DOProduct product)
        {
            // All checks run before any write, so a refused product raises a ValidationException
            // and nothing is stored.
            if (String.IsNullOrWhiteSpace(product.ProductCode))
                throw new ValidationException("The product needs a product code.");
            if (String.IsNullOrWhiteSpace(product.Description))
                throw new ValidationException("The product needs a description.");
            // The product itself and deleted products are left out, so a code held only by a
            // deleted product can be reused.
            if (helper.Store.Query<DOProduct>(x => !x.IsDeleted && x.ProductID != product.ProductID && x.ProductCode == product.ProductCode).Any())
                throw new ValidationException("The product code " + product.ProductCode + " is used by another product.");

            // The stored row drops PricingPromos while the caller's object keeps its list; copying
            // the saved ID back gives a new product its ProductID before its promotions need it.
            DOProduct row = (DOProduct)product.Clone();
            row.PricingPromos = null;
            product.ProductID = helper.Store.Save(row).ProductID;

            if (product.PricingPromos != null)
            {
                foreach (DOProductPricingPromo promo in product.PricingPromos)
                {
                    // Ties each promotion to the product's ID as stored just above, so promotions
                    // added to a new product point at it.
                    promo.ProductID = product.ProductID;
                    // Every loaded promotion is restamped, even an unchanged one, and this changes
                    // the newest-first order in GetProductPricingPromosByEntityID.
                    promo.UpdatedDate = DateTime.Now;
                    helper.Store.Save(promo);
                }
            }

            // GetProductLocations(true) includes deleted locations. Because the GetOrCreate calls
            // skip rows that already exist, saving again adds no duplicates.
            if (!product.IsDeleted)
            {
                GetOrCreateProductInfo(product.ProductID);
                foreach (DOProductLocation location in GetProductLocations(true))
                    GetOrCreateProductBalance(product.ProductID, location.ProductLocationID);
            }
            return product;
        }

        public DOProductInfo GetProductInfoByProductID(int productID)
        {
            // SingleOrDefault throws if a product has two info rows; GetOrCreateProductInfo keeps
            // it to one.
            return helper.Store.Query<DOProductInfo>(x => x.ProductID == productID).SingleOrDefault();
        }

        private DOProductInfo GetOrCreateProductInfo(int productID)
        {
            // A new info row has only ProductID set, and MoveStock adds to its InStockQuantity
            // from there.
            return GetProductInfoByProductID(productID) ?? helper.Store.Insert(new DOProductInfo { ProductID = productID });
        }

        public DOProductBarcode CreateBarcode(int productID)
        {
            // The barcode is not stored until SaveBarcode.
            return new DOProductBarcode { ProductID = productID };
        }

        public DOProductBarcode SaveBarcode(DOProductBarcode barcode)
        {
            return helper.Store.Save(barcode);
        }

        #endregion

        #region Pricing

        public List<DOProductPricingLevel> GetProductPricingLevels()
        {
            return helper.Store.Query<DOProductPricingLevel>();
        }

        /// <summary>A product's promotions on one pricing level (or other entity), optionally only today's, optionally newest first.</summary>
        public List<DOProductPricingPromo> GetProductPricingPromosByEntityID(int entityID, int productID, ProductPricingLevelType pricingLevelType, bool activeOnly, bool newestFirst)
        {
            // IsActiveToday is applied per row when activeOnly is set.
            List<DOProductPricingPromo> promos = helper.Store.Query<DOProductPricingPromo>(x =>
                x.EntityID == entityID && x.ProductID == productID && x.PricingLevelType == pricingLevelType && (!activeOnly || IsActiveToday(x)));
            // UpdatedDate orders the list, and SaveProduct and UpdatePromotionalDates both refresh
            // it.
            return newestFirst ? promos.OrderByDescending(x => x.UpdatedDate).ToList() : promos;
        }

        /// <summary>
        /// Moves the promotions that match every filter to new dates and files them under a promotion lookup. The
        /// string ranges (inclusive, blank counting as "") are over the product code, description, barcodes and the
        /// promotion's current lookup; the date ranges (inclusive) are over the promotions' from and to dates.
        /// A pricing level of 0 means every level.
        /// </summary>
        public void UpdatePromotionalDates(string productCodeFrom, string productCodeTo, string descriptionFrom, string descriptionTo,
            string barcodeFrom, string barcodeTo, string promoUsedFrom, string promoUsedTo,
            DateTime dateFromStart, DateTime dateFromEnd, DateTime dateToStart, DateTime dateToEnd,
            int pricingLevelID, int promoUsedLookupID, bool activeOnly, DateTime newDateFrom, DateTime newDateTo)
        {
            // Promotions are compared by their lookup's description, not its ID; an ID with no
            // lookup gives null, which InRange treats as "".
            Dictionary<int, string> promosUsed = helper.ClientLookup.GetLookupExternals(LookupExternal.ProductPromosUsed).ToDictionary(x => x.LookupID, x => x.Description);
            // A pricingLevelID of 0 passes every type; any other value keeps only PricingLevel
            // promotions for that level, so those on other entity types drop out.
            List<DOProductPricingPromo> promos = helper.Store.Query<DOProductPricingPromo>(x =>
                x.DateFrom >= dateFromStart && x.DateFrom <= dateFromEnd && x.DateTo >= dateToStart && x.DateTo <= dateToEnd
                && (pricingLevelID == 0 || (x.PricingLevelType == ProductPricingLevelType.PricingLevel && x.EntityID == pricingLevelID))
                && (!activeOnly || IsActiveToday(x)));
            foreach (DOProductPricingPromo promo in promos)
            {
                DOProduct product = helper.Store.Find<DOProduct>(promo.ProductID);
                // Promotions of missing or deleted products are left as they are.
                if (product == null || product.IsDeleted)
                    continue;
                List<string> barcodes = helper.Store.Query<DOProductBarcode>(x => x.ProductID == product.ProductID).Select(x => x.Barcode).ToList();
                promosUsed.TryGetValue(promo.PromoUsedLookupID, out string promoUsed);
                // A product with no barcodes is tested as one blank barcode. It passes from "" to
                // "ZZZ" but fails from "100", because "" sorts before "100". Otherwise, any one
                // barcode in range is enough.
                if (!InRange(product.ProductCode, productCodeFrom, productCodeTo) || !InRange(product.Description, descriptionFrom, descriptionTo)
                    || !barcodes.DefaultIfEmpty(null).Any(x => InRange(x, barcodeFrom, barcodeTo)) || !InRange(promoUsed, promoUsedFrom, promoUsedTo))
                    continue;

                promo.DateFrom = newDateFrom;
                promo.DateTo = newDateTo;
                // The promotion is refiled under the new lookup, so a later run filtering on
                // promoUsed ranges sees the new description.
                promo.PromoUsedLookupID = promoUsedLookupID;
                promo.UpdatedDate = DateTime.Now;
                helper.Store.Update(promo);
            }
        }

        private static bool IsActiveToday(DOProductPricingPromo promo)
        {
            // Only the dates are compared, so a promotion is active for the whole of its first and
            // last days.
            return promo.DateFrom.Date <= DateTime.Today && promo.DateTo.Date >= DateTime.Today;
        }

        private static bool InRange(string value, string from, string to)
        {
            // The comparison is ordinal and ignores case, with null treated as "". "abc" lies
            // between "A" and "B", but a to of "B" excludes "B1" because a longer string sorts
            // after its prefix.
            return String.Compare(value ?? "", from ?? "", StringComparison.OrdinalIgnoreCase) >= 0
                && String.Compare(value ?? "", to ?? "", StringComparison.OrdinalIgnoreCase) <= 0;
        }

        #endregion

        #region Locations and balances

        public List<DOProductLocation> GetProductLocations(bool includeDeleted)
        {
            // With includeDeleted, every location is returned.
            return helper.Store.Query<DOProductLocation>(x => includeDeleted || !x.IsDeleted);
        }

        public DOProductLocation GetProductLocationByDescription(string description)
        {
            return helper.Store.Query<DOProductLocation>(x => !x.IsDeleted && x.Description == description).FirstOrDefault();
        }

        /// <summary>Stores the location (new or existing) and gives every saved product a balance there.</summary>
        public DOProductLocation SaveProductLocation(DOProductLocation location)
        {
            // A refused location raises a ValidationException before anything is stored.
            if (String.IsNullOrWhiteSpace(location.Description))
                throw new ValidationException("The location needs a name.");
            // Names need to be unique only among live locations, the location itself excluded.
            if (helper.Store.Query<DOProductLocation>(x => !x.IsDeleted && x.ProductLocationID != location.ProductLocationID && x.Description == location.Description).Any())
                throw new ValidationException("There is a location named " + location.Description + " already.");

            helper.Store.Save(location);

            // Drafts and deleted products get no balance here; SaveProduct adds theirs when they
            // are saved live.
            foreach (DOProduct product in helper.Store.Query<DOProduct>(x => !x.IsDeleted))
                GetOrCreateProductBalance(product.ProductID, location.ProductLocationID);
            return location;
        }

        /// <summary>The product's balances, one per location, in location order.</summary>
        public List<DOProductBalance> GetProductBalances(DOProduct product)
        {
            // One per location is kept by GetOrCreateProductBalance, not by this query.
            return helper.Store.Query<DOProductBalance>(x => x.ProductID == product.ProductID).OrderBy(x => x.ProductLocationID).ToList();
        }

        public DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID)
        {
            // SingleOrDefault throws if a product-location pair has two balances.
            return helper.Store.Query<DOProductBalance>(x => x.ProductID == productID && x.ProductLocationID == productLocationID).SingleOrDefault();
        }

        private DOProductBalance GetOrCreateProductBalance(int productID, int productLocationID)
        {
            // The row is created on first use with everything but its keys at defaults, so stock
            // movements, allocations and orders work for pairs never given a balance.
            return GetProductBalanceByProductAndLocation(productID, productLocationID)
                ?? helper.Store.Insert(new DOProductBalance { ProductID = productID, ProductLocationID = productLocationID });
        }

        #endregion
    }
}
