/*
 * Adds to a tax group the ID of the tax region it applies to.
 */
namespace Mellelix.DataObjects.Financials
{
    public partial class DOFinTaxGroup
    {
        public int TaxRegionID { get; set; }
    }
}
