/*
 * Seeds the single tax region, New Zealand, under the fixed key 1.
 */
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFProxy
{
    public static partial class Seed
    {
        static partial void FillTaxRegions(DataStore db)
        {
            db.Insert(new DOFinTaxRegion { TaxRegionID = 1, TaxRegion = "New Zealand" });
        }
    }
}
