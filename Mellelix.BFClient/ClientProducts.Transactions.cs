using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>Product transactions: creating and reading them. Saving and posting come with each kind.</summary>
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
    }
}
