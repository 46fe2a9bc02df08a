/*
 * Seeds the Retail and Trade pricing levels and one ProductPromosUsed value, Catalogue, which
 * Insert keys as LookupID 1 because the table is empty when the seed runs.
 */
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFProxy
{
    public static partial class Seed
    {
        /// <summary>Pricing levels and the promotion lookups; no products or locations.</summary>
        static partial void FillProducts(DataStore db)
        {
            db.Insert(new DOProductPricingLevel { Description = "Retail" });
            db.Insert(new DOProductPricingLevel { Description = "Trade" });
            db.Insert(new DOLookupExternal { LookupType = LookupExternal.ProductPromosUsed, Description = "Catalogue" });
        }
    }
}
