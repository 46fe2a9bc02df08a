using Mellelix.DataObjects.Products;

namespace Mellelix.DataObjects.Admin
{
    public partial class DOApplicationSetting
    {
        /// <summary>Which of the product's stored costs a sale line is costed at.</summary>
        public ProductCostingType Products_CostingType { get; set; } = ProductCostingType.UseLatestCost;
    }
}
