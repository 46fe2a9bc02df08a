/*
 * Reads, stores and deletes tax regions, and stores tax groups, each as one call on the helper's
 * store.
 */
using System.Collections.Generic;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    public partial class ClientFinancial
    {
        public List<DOFinTaxRegion> GetTaxRegions()
        {
            return helper.Store.Query<DOFinTaxRegion>();
        }

        public DOFinTaxRegion SaveTaxRegion(DOFinTaxRegion taxRegion)
        {
            return helper.Store.Save(taxRegion);
        }

        public void DeleteTaxRegion(DOFinTaxRegion taxRegion)
        {
            helper.Store.Delete(taxRegion);
        }

        /// <summary>
        /// Goes through Update rather than Save, unlike tax regions, and returns what the store
        /// gives back.
        /// </summary>
        public DOFinTaxGroup SaveTaxGroup(DOFinTaxGroup taxGroup)
        {
            return helper.Store.Update(taxGroup);
        }
    }
}
