/*
 * Records a serial number's movement and ties it to two rows: the serial, by ProductStockSerialID,
 * and the product transaction, by ProductTransactionID.
 */
using System;

namespace Mellelix.DataObjects.Products
{
    /// <summary>One movement of a stock serial number.</summary>
    public partial class DOProductSerialHistory : DOBase
    {
        public int ProductSerialHistoryID { get; set; }
        public int ProductStockSerialID { get; set; }
        public int ProductTransactionID { get; set; }
        public ProductSerialMovement SerialMovementType { get; set; }
        /// <summary>
        /// A decimal, so one history row can cover more than one unit.
        /// </summary>
        public decimal Quantity { get; set; }
        public DateTime MovementDate { get; set; }
    }
}
