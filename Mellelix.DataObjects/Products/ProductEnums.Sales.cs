namespace Mellelix.DataObjects.Products
{
    /// <summary>Which of the product's stored costs a sale line is costed at.</summary>
    public enum ProductCostingType
    {
        UseAverageCost,
        UseLatestCost,
        Average = UseAverageCost,
        Latest = UseLatestCost
    }

    /// <summary>What happened to a serial number, as its history records it.</summary>
    public enum ProductSerialMovement
    {
        Sold,
        SaleOut = Sold
    }

    /// <summary>The product grid a search fills; each grid shows the products that fit it.</summary>
    public enum LookupGridType
    {
        /// <summary>Products that stock can be received for: those that track quantities.</summary>
        ReceivablesProductsByLocation
    }
}
