/*
 * Adds the product's stock settings and its latest and average costs, each split into purchase and
 * shipping parts.
 */
namespace Mellelix.DataObjects.Products
{
    public partial class DOProduct
    {
        /// <summary>Whether the product's stock quantities are kept.</summary>
        public bool TrackQuantities { get; set; } = true;
        /// <summary>
        /// All four costs are decimals, like the stock records' quantities and costs.
        /// </summary>
        public decimal LatestPurchaseCost { get; set; }
        public decimal LatestShippingCost { get; set; }
        public decimal AveragePurchaseCost { get; set; }
        public decimal AverageShippingCost { get; set; }
    }
}
