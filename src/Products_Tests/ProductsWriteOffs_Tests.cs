/*
 * Tests stock write-offs through the write-off view model at a single location. Each test adds a
 * product, receives 5 units at Auckland, processes a write-off, and then checks either the product
 * balance or the product info in-stock quantity. The balance tests read the first balance row
 * without filtering by location, which relies on stock being held at one location only. The info
 * tests compare values before and after the write-off, so they depend only on the amount written
 * off, not on the starting total.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;

namespace Mellelix.Tests.Products_Tests
{
    [TestClass]
    public class ProductsWriteOffs_Tests : ProductTestBase
    {
        [TestMethod]
        public void WriteOffProductBalanceInStockQuantity_Valid()
        {
            string location = "Auckland";
            // This test obtains the location with Helper_Get_ProductLocation, while the other
            // tests add it with Helper_AddProductLocation.
            DOProductLocation productLocation = Helper_Get_ProductLocation(location);

            string barcode = "FAN001";
            DOProduct productToWriteOff = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            WriteOffProductsViewModel writeOff =
                Helper_WriteOffProductSingleItem(barcode, location);
            // The write-off runs only after the receive has been processed, so there is stock to
            // remove.
            writeOff.ProcessCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToWriteOff);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            // 5 received minus the default single-unit write-off gives 4.
            Assert.AreEqual(4, productBalances.FirstOrDefault().InStockQuantity);
        }

        [TestMethod]
        public void WriteOffProductBalanceMultiInStockQuantity_Valid()
        {
            string location = "Auckland";
            DOProductLocation productLocation = Helper_AddProductLocation(location);

            string barcode = "FAN001";
            DOProduct productToWriteOff = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            WriteOffProductsViewModel writeOff =
                Helper_WriteOffProductSingleItem(barcode, location, 2, 100);
            writeOff.ProcessCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToWriteOff);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            // 5 received minus 2 written off gives 3.
            Assert.AreEqual(3, productBalances.FirstOrDefault().InStockQuantity);
        }

        [TestMethod]
        public void WriteOffProductInfoInStockQuantity_Valid()
        {
            string location = "Auckland";
            DOProductLocation productLocation = Helper_AddProductLocation(location);

            string barcode = "FAN001";
            DOProduct productToWriteOff = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            // Read after the receive, so the baseline already includes the 5 received units.
            DOProductInfo productInfoBeforeWriteOff =
                MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(productToWriteOff.ProductID);

            WriteOffProductsViewModel writeOff =
                Helper_WriteOffProductSingleItem(barcode, location);
            writeOff.ProcessCommand.Execute(true);

            DOProductInfo productInfoAfterWriteOff =
                MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(productToWriteOff.ProductID);

            // A default write-off should lower the total by exactly 1, for example from 5 to 4.
            Assert.AreEqual(productInfoBeforeWriteOff.InStockQuantity + (-1), productInfoAfterWriteOff.InStockQuantity);
        }
        [TestMethod]
        public void WriteOffProductInfoMultiInStockQuantity_Valid()
        {
            string location = "Auckland";
            DOProductLocation productLocation = Helper_AddProductLocation(location);

            string barcode = "FAN001";
            DOProduct productToWriteOff = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            DOProductInfo productInfoBeforeWriteOff =
                MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(productToWriteOff.ProductID);

            WriteOffProductsViewModel writeOff =
                Helper_WriteOffProductSingleItem(barcode, location, 3, 100);
            writeOff.ProcessCommand.Execute(true);

            DOProductInfo productInfoAfterWriteOff =
                MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(productToWriteOff.ProductID);

            // Writing off 3 should lower the total by 3, for example from 5 to 2.
            Assert.AreEqual(productInfoBeforeWriteOff.InStockQuantity + (-3), productInfoAfterWriteOff.InStockQuantity);
        }
    }
}
