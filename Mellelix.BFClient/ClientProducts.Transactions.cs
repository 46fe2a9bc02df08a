using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>
    /// Product transactions: creating, reading, saving and posting them. Saving stores the transaction and its
    /// lines unposted; posting saves it and moves the stock of each line. What is particular to one kind of
    /// transaction goes in its hooks (the partial methods below), implemented in that kind's own file.
    /// </summary>
    public partial class ClientProducts
    {
        /// <summary>Sales, write-offs and transfers are made at their from-location; receipts and orders at their to-location.</summary>
        public static bool IsManagedFromLocation(ProductTransactionType transactionType)
        {
            return transactionType == ProductTransactionType.ManualSale || transactionType == ProductTransactionType.WriteOff
                || transactionType == ProductTransactionType.Transfer;
        }

        /// <summary>A new, unsaved transaction at the location, with the next order number of its kind.</summary>
        public DOProductTransaction CreateProductTransaction(ProductTransactionType transactionType, DOProductLocation location)
        {
            DOProductTransaction transaction = new DOProductTransaction
            {
                TransactionType = transactionType,
                TransactionDate = DateTime.Now,
                OrderNumber = NextOrderNumber(transactionType)
            };
            if (IsManagedFromLocation(transactionType))
                transaction.LocationFromID = location.ProductLocationID;
            else
                transaction.LocationToID = location.ProductLocationID;
            return transaction;
        }

        private string NextOrderNumber(ProductTransactionType transactionType)
        {
            DOProductAutoNumber autoNumber = helper.Store.Query<DOProductAutoNumber>(x => x.TransactionType == transactionType).SingleOrDefault()
                ?? helper.Store.Insert(new DOProductAutoNumber { TransactionType = transactionType, NextNumber = 1 });
            string orderNumber = autoNumber.NextNumber.ToString("D6");
            autoNumber.NextNumber++;
            helper.Store.Update(autoNumber);
            return orderNumber;
        }

        /// <summary>The posted or unposted transactions whose from-location (or to-location) is this one, without their lines.</summary>
        public List<DOProductTransaction> GetProductTransactions(int productLocationID, bool byFromLocation, bool posted)
        {
            return helper.Store.Query<DOProductTransaction>(x => x.IsPosted == posted
                && (byFromLocation ? x.LocationFromID : x.LocationToID) == productLocationID);
        }

        /// <summary>The transaction with its lines.</summary>
        public DOProductTransaction GetProductTransactionByIDFull(int productTransactionID)
        {
            DOProductTransaction transaction = helper.Store.Find<DOProductTransaction>(productTransactionID);
            if (transaction != null)
                transaction.TransactionLines = GetProductTransactionLinesByTransactionID(productTransactionID);
            return transaction;
        }

        public List<DOProductTransactionLine> GetProductTransactionLinesByTransactionID(int productTransactionID)
        {
            return helper.Store.Query<DOProductTransactionLine>(x => x.ProductTransactionID == productTransactionID);
        }

        /// <summary>The unposted transactions at the location (its from-location, or its to-location), oldest first unless asked otherwise.</summary>
        public List<DOProductTransaction> GetProductSavedTransactions(bool withLines, bool newestFirst, int productLocationID, bool byFromLocation)
        {
            return LoadTransactions(GetProductTransactions(productLocationID, byFromLocation, false), withLines, newestFirst);
        }

        /// <summary>The posted transactions at the location (its from-location, or its to-location), oldest first unless asked otherwise.</summary>
        public List<DOProductTransaction> GetProductPostedTransactions(bool withLines, bool newestFirst, int productLocationID, bool byFromLocation)
        {
            return LoadTransactions(GetProductTransactions(productLocationID, byFromLocation, true), withLines, newestFirst);
        }

        private List<DOProductTransaction> LoadTransactions(List<DOProductTransaction> transactions, bool withLines, bool newestFirst)
        {
            if (withLines)
                transactions.ForEach(x => x.TransactionLines = GetProductTransactionLinesByTransactionID(x.ProductTransactionID));
            return newestFirst ? transactions.OrderByDescending(x => x.ProductTransactionID).ToList() : transactions;
        }

        #region Save and post

        /// <summary>
        /// Stores the transaction (new or existing) unposted, with its lines; lines without a product are not kept,
        /// and stored lines no longer on the transaction are removed. The kind's checks run first: a refused
        /// transaction raises a ValidationException and nothing is written.
        /// </summary>
        public DOProductTransaction SaveProductTransaction(DOProductTransaction transaction)
        {
            List<DOProductTransactionLine> lines = ProductLines(transaction);
            switch (transaction.TransactionType)
            {
                case ProductTransactionType.ManualSale: OnSavingManualSale(transaction, lines); break;
                case ProductTransactionType.Receive: OnSavingReceipt(transaction, lines); break;
            }

            List<DOProductTransactionLine> savedLines = GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            StoreTransactionHeader(transaction);
            foreach (DOProductTransactionLine savedLine in savedLines.Where(x => !lines.Any(l => l.ProductTransactionLineID == x.ProductTransactionLineID)))
                helper.Store.Delete(savedLine);
            foreach (DOProductTransactionLine line in lines)
            {
                line.ProductTransactionID = transaction.ProductTransactionID;
                DOProductTransactionLine row = (DOProductTransactionLine)line.Clone();
                row.SerialNumbers = new List<string>(line.SerialNumbers ?? new List<string>());
                line.ProductTransactionLineID = helper.Store.Save(row).ProductTransactionLineID;
            }

            switch (transaction.TransactionType)
            {
                case ProductTransactionType.ManualSale: OnManualSaleSaved(transaction, lines, savedLines); break;
                case ProductTransactionType.Receive: OnReceiptSaved(transaction, lines, savedLines); break;
                case ProductTransactionType.Transfer: OnTransferSaved(transaction, lines, savedLines); break;
            }
            return transaction;
        }

        /// <summary>Saves the transaction, moves the stock of each line and marks it posted.</summary>
        public DOProductTransaction PostProductTransaction(DOProductTransaction transaction)
        {
            SaveProductTransaction(transaction);
            foreach (DOProductTransactionLine line in ProductLines(transaction))
            {
                decimal quantity = (decimal)line.Quantity;
                switch (transaction.TransactionType)
                {
                    case ProductTransactionType.ManualSale:
                        PostManualSaleLine(transaction, line);
                        break;
                    case ProductTransactionType.Receive:
                        MoveStock(line.ProductIDReference, transaction.LocationToID, quantity);
                        PostReceiptLine(transaction, line);
                        break;
                    case ProductTransactionType.WriteOff:
                        MoveStock(line.ProductIDReference, transaction.LocationFromID, -quantity);
                        break;
                    case ProductTransactionType.Transfer:
                        PostTransferLine(transaction, line);
                        MoveStock(line.ProductIDReference, transaction.LocationFromID, -quantity);
                        MoveStock(line.ProductIDReference, transaction.LocationToID, quantity);
                        break;
                    case ProductTransactionType.Order:
                        DOProductBalance balance = GetOrCreateProductBalance(line.ProductIDReference, transaction.LocationToID);
                        balance.OnOrder += quantity;
                        helper.Store.Update(balance);
                        break;
                }
            }
            transaction.IsPosted = true;
            StoreTransactionHeader(transaction);
            return transaction;
        }

        /// <summary>Before anything is written: check the sale (ValidationException) and fill in what its rules set on the lines.</summary>
        partial void OnSavingManualSale(DOProductTransaction transaction, List<DOProductTransactionLine> lines);
        /// <summary>Before anything is written: check the receipt (ValidationException).</summary>
        partial void OnSavingReceipt(DOProductTransaction transaction, List<DOProductTransactionLine> lines);
        /// <summary>After the transaction and its lines are stored; savedLines are the lines it had stored before (none when new).</summary>
        partial void OnManualSaleSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines);
        partial void OnReceiptSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines);
        partial void OnTransferSaved(DOProductTransaction transaction, List<DOProductTransactionLine> lines, List<DOProductTransactionLine> savedLines);
        /// <summary>Posting one line, after the transaction is saved: the sale's whole stock movement.</summary>
        partial void PostManualSaleLine(DOProductTransaction transaction, DOProductTransactionLine line);
        /// <summary>Posting one receipt line, after its quantity is added to the to-location's stock.</summary>
        partial void PostReceiptLine(DOProductTransaction transaction, DOProductTransactionLine line);
        /// <summary>Posting one transfer line, before its quantity moves from the from-location to the to-location.</summary>
        partial void PostTransferLine(DOProductTransaction transaction, DOProductTransactionLine line);

        /// <summary>The lines that hold a product.</summary>
        private static List<DOProductTransactionLine> ProductLines(DOProductTransaction transaction)
        {
            return transaction.TransactionLines.Where(x => x.ProductIDReference != 0).ToList();
        }

        /// <summary>Stores the transaction without its lines (new or existing); a new one gets its ProductTransactionID.</summary>
        private void StoreTransactionHeader(DOProductTransaction transaction)
        {
            DOProductTransaction row = (DOProductTransaction)transaction.Clone();
            row.TransactionLines = null;
            transaction.ProductTransactionID = helper.Store.Save(row).ProductTransactionID;
        }

        /// <summary>Adds the quantity (taken off when negative) to the stock at the location and to the product's total.</summary>
        private void MoveStock(int productID, int productLocationID, decimal quantity)
        {
            DOProductBalance balance = GetOrCreateProductBalance(productID, productLocationID);
            balance.InStockQuantity += quantity;
            helper.Store.Update(balance);

            DOProductInfo info = GetOrCreateProductInfo(productID);
            info.InStockQuantity += quantity;
            helper.Store.Update(info);
        }

        /// <summary>Adds the quantity (releases it when negative) to what is allocated at the location.</summary>
        private void AllocateStock(int productID, int productLocationID, decimal quantity)
        {
            DOProductBalance balance = GetOrCreateProductBalance(productID, productLocationID);
            balance.Allocated += quantity;
            helper.Store.Update(balance);
        }

        /// <summary>The lines' quantities are allocated at the location in place of those the stored lines held.</summary>
        private void ReplaceAllocation(int productLocationID, IEnumerable<DOProductTransactionLine> lines, IEnumerable<DOProductTransactionLine> savedLines)
        {
            foreach (DOProductTransactionLine line in savedLines)
                AllocateStock(line.ProductIDReference, productLocationID, -(decimal)line.Quantity);
            foreach (DOProductTransactionLine line in lines)
                AllocateStock(line.ProductIDReference, productLocationID, (decimal)line.Quantity);
        }

        #endregion

        #region Stock and serials

        /// <summary>The stock layers at the location, only those with stock left when asked.</summary>
        public List<DOProductStock> GetProductStockByLocationID(int productLocationID, bool availableOnly)
        {
            return helper.Store.Query<DOProductStock>(x => x.ProductLocationID == productLocationID && (!availableOnly || x.AvailableQuantity > 0));
        }

        public List<DOProductStockSerial> GetProductStockSerialByLocationAndProductID(int productLocationID, int productID)
        {
            return helper.Store.Query<DOProductStockSerial>(x => x.ProductLocationID == productLocationID && x.ProductIDRef == productID);
        }

        public DOProductStockSerial GetProductStockSerialBySerialNumberAndProductID(string serialNumber, int productID)
        {
            return helper.Store.Query<DOProductStockSerial>(x => x.SerialNumber == serialNumber && x.ProductIDRef == productID).FirstOrDefault();
        }

        #endregion
    }
}