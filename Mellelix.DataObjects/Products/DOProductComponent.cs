namespace Mellelix.DataObjects.Products
{
    /// <summary>A component of a kitset product and how many of it the kitset holds; a kitset may be a component of another.</summary>
    public partial class DOProductComponent : DOBase
    {
        public int ProductComponentID { get; set; }
        /// <summary>The kitset.</summary>
        public int ProductID { get; set; }
        public int ComponentProductID { get; set; }
        public decimal Quantity { get; set; } = 1;

        /// <summary>The component's product, loaded with the component; not stored.</summary>
        public DOProduct ComponentObject { get; set; }
    }
}
