namespace Mellelix.DataObjects.Products
{
    /// <summary>A product's quantities at one location; every product and location pair has one.</summary>
    public partial class DOProductBalance : DOBase
    {
        public int ProductBalanceID { get; set; }
        public int ProductID { get; set; }
        public int ProductLocationID { get; set; }
        public decimal InStockQuantity { get; set; }
        public decimal Allocated { get; set; }
        public decimal OnOrder { get; set; }
        public decimal BackOrder { get; set; }
    }

    /// <summary>A product's figures over all locations.</summary>
    public partial class DOProductInfo : DOBase
    {
        public int ProductInfoID { get; set; }
        public int ProductID { get; set; }
        public decimal InStockQuantity { get; set; }
    }
}
