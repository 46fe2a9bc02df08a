using System;

namespace Mellelix.DataObjects.Products
{
    public enum ProductSerialStatus
    {
        /// <summary>Received on a saved receipt that is not posted yet.</summary>
        OnReceipt,
        InStock,
        Sold
    }

    /// <summary>A layer of stock: what one posted receipt line brought into a location, and what of it is left.</summary>
    public partial class DOProductStock : DOBase
    {
        public int ProductStockID { get; set; }
        public int ProductID { get; set; }
        public int ProductLocationID { get; set; }
        public int ProductTransactionID { get; set; }
        public decimal ReceivedQuantity { get; set; }
        public decimal AvailableQuantity { get; set; }
        public decimal UnitCost { get; set; }
        public decimal TotalCost { get; set; }
    }

    /// <summary>One serial number of a product, where it is and what it cost.</summary>
    public partial class DOProductStockSerial : DOBase
    {
        public int ProductStockSerialID { get; set; }
        public string SerialNumber { get; set; }
        public int ProductIDRef { get; set; }
        public int ProductLocationID { get; set; }
        public int ProductTransactionID { get; set; }
        public ProductSerialStatus SerialStatus { get; set; }
        public decimal UnitCost { get; set; }
        public DateTime LastSoldDate { get; set; }
    }
}
