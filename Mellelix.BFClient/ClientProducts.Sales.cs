using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>
    /// Manual sales: a sale line is costed at the product's stored costs (average or latest, as the settings say);
    /// a saved sale holds its quantities allocated at the from-location, a posted one takes them out of stock and
    /// records the serial numbers sold. Products that don't track quantities move no balances.
    /// </summary>
    public partial class ClientProducts
    {
        partial void OnSavingManualSale(DOProductTransaction transaction, List<DOProductTransactionLine> lines)
        {
            ProductCostingType costingType = helper.ClientSecurity.GetApplicationSettings().Products_CostingType;
            foreach (DOProductTransactionLine line in lines)
            {
                DOProduct product = GetProductByProductIDLite(line.ProductIDReference);
                line.Cost = (double)(costingType == ProductCostingType.UseAverageCost
                    ? product.AverageShippingCost + product.AveragePurchaseCost
                    : product.LatestShippingCost + product.LatestPurchaseCost);
            }
        }

        /// <summary>The sale's allocation replaces the one its stored lines held.</summary>
        partial void OnManualSaleSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines)
        {
            ReplaceAllocation(transaction.LocationFromID, lines.Where(x => TracksQuantities(x.ProductIDReference)),
                savedLines.Where(x => TracksQuantities(x.ProductIDReference)));
        }

        partial void PostManualSaleLine(DOProductTransaction transaction, DOProductTransactionLine line)
        {
            DOProduct product = GetProductByProductIDLite(line.ProductIDReference);
            if (product.TrackQuantities)
            {
                AllocateStock(product.ProductID, transaction.LocationFromID, -(decimal)line.Quantity);
                MoveStock(product.ProductID, transaction.LocationFromID, -(decimal)line.Quantity);
            }
            if (product.TrackSoldSerialNumbers)
            {
                foreach (string serialNumber in line.SerialNumbers)
                    SellSerialNumber(transaction, line, product, serialNumber);
            }
        }

        /// <summary>
        /// Marks the serial number sold (recording it when it isn't known yet), at what a unit of the product last cost
        /// (latest purchase and shipping cost), and logs the sale in its history.
        /// </summary>
        private void SellSerialNumber(DOProductTransaction transaction, DOProductTransactionLine line, DOProduct product, string serialNumber)
        {
            DOProductStockSerial serial = GetProductStockSerialBySerialNumberAndProductID(serialNumber, line.ProductIDReference)
                ?? helper.Store.Insert(new DOProductStockSerial { SerialNumber = serialNumber, ProductIDRef = line.ProductIDReference });
            serial.ProductLocationID = transaction.LocationFromID;
            serial.ProductTransactionID = transaction.ProductTransactionID;
            serial.SerialStatus = ProductSerialStatus.Sold;
            serial.UnitCost = product.LatestPurchaseCost + product.LatestShippingCost;
            serial.LastSoldDate = DateTime.Now;
            helper.Store.Update(serial);

            helper.Store.Insert(new DOProductSerialHistory
            {
                ProductStockSerialID = serial.ProductStockSerialID,
                ProductTransactionID = transaction.ProductTransactionID,
                SerialMovementType = ProductSerialMovement.Sold,
                Quantity = 1,
                MovementDate = serial.LastSoldDate
            });
        }

        private bool TracksQuantities(int productID)
        {
            return GetProductByProductIDLite(productID).TrackQuantities;
        }

        /// <summary>The serial number's movements between the two dates, oldest first.</summary>
        public List<DOProductSerialHistory> GetProductSerialHistoryList(int productStockSerialID, DateTime dateFrom, DateTime dateTo)
        {
            return helper.Store.Query<DOProductSerialHistory>(x => x.ProductStockSerialID == productStockSerialID
                && x.MovementDate >= dateFrom && x.MovementDate <= dateTo).OrderBy(x => x.MovementDate).ToList();
        }

        /// <summary>
        /// One page (from 1) of the products whose code (or, with searchDescription, description) contains the text,
        /// in code order, limited to those that fit the grid; total is the count of every page.
        /// </summary>
        public List<DOProduct> SearchProductsPaged(bool excludeDeleted, bool searchDescription, string text, int page, int pageSize, out long total, LookupGridType gridType)
        {
            List<DOProduct> products = helper.Store.Query<DOProduct>(x => (!excludeDeleted || !x.IsDeleted)
                && (Contains(x.ProductCode, text) || (searchDescription && Contains(x.Description, text)))
                && (gridType != LookupGridType.ReceivablesProductsByLocation || x.TrackQuantities));
            total = products.Count;
            return products.OrderBy(x => x.ProductCode).Skip((page - 1) * pageSize).Take(pageSize).ToList();
        }

        private static bool Contains(string value, string text)
        {
            return (value ?? "").IndexOf(text ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
