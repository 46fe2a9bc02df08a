using System;

namespace Mellelix.DataObjects.Products
{
    public partial class DOProductBarcode : DOBase
    {
        public int ProductBarcodeID { get; set; }
        public int ProductID { get; set; }
        public string Barcode { get; set; }
    }

    /// <summary>A price list that products are sold at.</summary>
    public partial class DOProductPricingLevel : DOBase
    {
        [Key]
        public int PricingLevelID { get; set; }
        public string Description { get; set; }
    }

    /// <summary>A promotional price for a product on a pricing level, for a quantity between two dates.</summary>
    public partial class DOProductPricingPromo : DOBase
    {
        public int ProductPricingPromoID { get; set; }
        public int ProductID { get; set; }
        public int EntityID { get; set; }
        public ProductPricingLevelType PricingLevelType { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        /// <summary>The ProductPromosUsed lookup this promotion belongs to, 0 for none.</summary>
        public int PromoUsedLookupID { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
