using System.Collections.Generic;
using System.Linq;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>
    /// Receipts: the serial numbers of products that track purchased serials are checked and stored with the saved
    /// receipt; a posted receipt line becomes a stock layer at the to-location, puts its serials in stock and may
    /// set the latest cost.
    /// </summary>
    public partial class ClientProducts
    {
        /// <summary>
        /// A line of a product that tracks purchased serials needs one serial per unit or, where one serial may cover
        /// several units, at least one serial and no more than the units.
        /// </summary>
        partial void OnSavingReceipt(DOProductTransaction transaction, List<DOProductTransactionLine> lines)
        {
            foreach (DOProductTransactionLine line in lines)
            {
                DOProduct product = GetProductByProductIDLite(line.ProductIDReference);
                if (!product.TrackPurchasedSerialNumbers)
                    continue;
                int serials = line.SerialNumbers.Distinct().Count();
                bool valid = product.AllowMultipleQtySerialNum ? serials >= 1 && serials <= line.Quantity : serials == line.Quantity;
                if (!valid)
                    throw new ValidationException(string.Format("{0} serial number(s) don't fit a quantity of {1} of {2}.", serials, line.Quantity, product.ProductCode));
            }
        }

        /// <summary>The receipt's serial numbers are stored at its to-location, in place of those it had stored before.</summary>
        partial void OnReceiptSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines)
        {
            foreach (DOProductStockSerial serial in helper.Store.Query<DOProductStockSerial>(x => x.ProductTransactionID == transaction.ProductTransactionID))
                helper.Store.Delete(serial);
            foreach (DOProductTransactionLine line in lines)
            {
                if (!GetProductByProductIDLite(line.ProductIDReference).TrackPurchasedSerialNumbers)
                    continue;
                foreach (string serialNumber in line.SerialNumbers.Distinct())
                    helper.Store.Insert(new DOProductStockSerial
                    {
                        SerialNumber = serialNumber,
                        ProductIDRef = line.ProductIDReference,
                        ProductLocationID = transaction.LocationToID,
                        ProductTransactionID = transaction.ProductTransactionID,
                        SerialStatus = ProductSerialStatus.OnReceipt
                    });
            }
        }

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

            foreach (DOProductStockSerial serial in helper.Store.Query<DOProductStockSerial>(x =>
                x.ProductTransactionID == transaction.ProductTransactionID && x.ProductIDRef == line.ProductIDReference))
            {
                serial.SerialStatus = ProductSerialStatus.InStock;
                serial.UnitCost = unitCost;
                helper.Store.Update(serial);
            }

            if (helper.ClientSecurity.GetApplicationSettings().Products_UpdateLatestCost)
            {
                DOProduct product = GetProductByProductIDLite(line.ProductIDReference);
                product.LatestPurchaseCost = unitCost;
                helper.Store.Update(product);
            }
        }
    }
}
