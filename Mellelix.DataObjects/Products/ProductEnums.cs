/*
 * Holds the kitset modes, what a promotion's EntityID points at, the product transaction types and
 * the line types. Members take numbers from zero in the order they are written, so reordering them
 * changes their values.
 */
namespace Mellelix.DataObjects.Products
{
    public enum ProductKitsetType
    {
        None,
        ComponentsIncrementallyThenKitsetAsSingle
    }

    /// <summary>What a pricing promotion's EntityID points at.</summary>
    public enum ProductPricingLevelType
    {
        PricingLevel
    }

    public enum ProductTransactionType
    {
        ManualSale,
        Receive,
        WriteOff,
        Transfer,
        Order
    }

    public enum ProductTransactionLineType
    {
        StandardTransaction,
        OrderTransaction
    }
}
