using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>Receipts: a posted receipt line becomes a stock layer at the to-location and may set the latest cost.</summary>
    public partial class ClientProducts
    {
        partial void PostReceiptLine(DOProductTransaction transaction, DOProductTransactionLine line)
        {
            decimal quantity = (decimal)line.Quantity;
            decimal unitCost = (decimal)line.Cost;
            helper.Store.Insert(new DOProductStock
            {
                ProductID = line.ProductIDReference,
                ProductLocationID = transaction.LocationToID,
                ProductTransactionID = transaction.ProductTransactionID,
                ReceivedQuantity = quantity,
                AvailableQuantity = quantity,
                UnitCost = unitCost,
                TotalCost = quantity * unitCost
            });

            if (helper.ClientSecurity.GetApplicationSettings().Products_UpdateLatestCost)
            {
                DOProduct product = GetProductByProductIDLite(line.ProductIDReference);
                product.LatestPurchaseCost = unitCost;
                helper.Store.Update(product);
            }
        }
    }
}
