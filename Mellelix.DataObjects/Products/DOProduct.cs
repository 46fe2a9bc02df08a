using System.Collections.Generic;

namespace Mellelix.DataObjects.Products
{
    /// <summary>A product. A new one is stored deleted (a draft) until it is first saved.</summary>
    public partial class DOProduct : DOBase
    {
        public int ProductID { get; set; }
        public string ProductCode { get; set; }
        public string Description { get; set; }
        public bool IsDeleted { get; set; }
        public int TaxGroupID { get; set; }
        public bool TrackSoldSerialNumbers { get; set; }
        public bool TrackPurchasedSerialNumbers { get; set; }
        public bool AllowMultipleQtySerialNum { get; set; }
        public bool IsKitset { get; set; }
        public ProductKitsetType KitsetType { get; set; }
        public string InternalNotes { get; set; }
        public string PublicNotes { get; set; }
        public string PromptNotes { get; set; }

        /// <summary>Loaded by the full read and saved with the product; null when not loaded.</summary>
        public List<DOProductPricingPromo> PricingPromos { get; set; }
    }
}
