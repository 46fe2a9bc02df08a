/*
 * Tests that selling a kitset product through a manual sale records serial-number data for the
 * sold unit. Each test builds the same state from scratch: two locations, a kitset product
 * switched to track sold but not purchased serial numbers, one receipt at the first location, and
 * then a manual sale at that location in which a scripted dialog enters serial TEST001. Dialog
 * responders are queued on the shared test UI service before the command that opens each dialog,
 * so their order must match the order in which the dialogs appear. Each test then reads back the
 * stock serial for TEST001 and checks one thing: its last sold date, or the presence, count,
 * movement type or quantity of its history records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.DataObjects.Products;
using Mellelix.DataObjects;
using Mellelix.ViewModels;
using Cinch;
using Mellelix.CommonUtilities;

namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : ProductTestBase
    {
        #region KitsetManualSale_PostedProductStockSerial_LastSoldDate

        /// <summary>
        /// Checks that posting the sale stamps the serial record's last sold date with today's
        /// date.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductStockSerialLastSoldDate_Valid()
        {
            string location = "Auckland";
            string location2 = "Christchurch";
            Helper_AddProductLocation(location);
            Helper_AddProductLocation(location2);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            // With purchased-serial tracking off, the receipt needs no serial entry, and with
            // sold-serial tracking on, the sale asks for serials. The saved product is kept so
            // that later lookups use its ProductID.
            doProduct.TrackPurchasedSerialNumbers = false;
            doProduct.TrackSoldSerialNumbers = true;
            doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doProduct);

            // The receipt is processed before the sale is built, so the sale runs against a
            // receipt already posted at the same location.
            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, location, 1, 100);
            vm.ProcessCommand.Execute(true);
            

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, location, 1, 250);
            // This first queued responder answers the serial-number dialog opened by
            // SerialNumberCommand. It types TEST001, adds it from manual entry, confirms with OK
            // and returns true as the dialog result. It must be queued before the command runs
            // because responders are taken from the queue as dialogs are shown.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });

            vm2.SerialNumberCommand.Execute(true);

            // The second responder is used by the dialog shown during processing. It returns true
            // without setting any fields, which lets processing continue.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                //bypass the customer lookup
                return true;
            });

            vm2.ProcessCommand.Execute(true);

            // The serial is looked up by both number and product ID, so TEST001 held under any
            // other product is not matched.
            DOProductStockSerial productSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", doProduct.ProductID);

            DateTime serverTime = DateTime.Now;
            // Only the date parts are compared, so the seconds between posting and reading
            // DateTime.Now don't affect the result.
            Assert.AreEqual(serverTime.Date, productSerial.LastSoldDate.Date);
        }

        #endregion KitsetManualSale_PostedProductStockSerial_LastSoldDate

        #region KitsetManualSale_PostedProductSerialHistory_NotNull

        /// <summary>
        /// Checks that posting the sale produces a history list for the sold serial.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductSerialHistoryNotNull_Valid()
        {
            string location = "Auckland";
            string location2 = "Christchurch";
            Helper_AddProductLocation(location);
            Helper_AddProductLocation(location2);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            doProduct.TrackPurchasedSerialNumbers = false;
            doProduct.TrackSoldSerialNumbers = true;
            doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, location, 1, 100);
            vm.ProcessCommand.Execute(true);


            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, location, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });

            vm2.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                //bypass the customer lookup
                return true;
            });

            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", doProduct.ProductID);

            // The window runs from one day before now to one day after, so a record stamped during
            // this test falls inside it whatever its time of day.
            List<DOProductSerialHistory> history = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(productSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            // This passes for any non-null list, including an empty one; the count test below
            // checks how many records there are.
            Assert.IsNotNull(history, "No serial history recorded");
        }

        #endregion KitsetManualSale_PostedProductSerialHistory_NotNull

        #region KitsetManualSale_PostedProductSerialHistory_Count

        /// <summary>
        /// Expects exactly one history record for the serial within the window after the receipt
        /// and the sale.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductSerialHistoryCount_Valid()
        {
            string location = "Auckland";
            string location2 = "Christchurch";
            Helper_AddProductLocation(location);
            Helper_AddProductLocation(location2);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            doProduct.TrackPurchasedSerialNumbers = false;
            doProduct.TrackSoldSerialNumbers = true;
            doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, location, 1, 100);
            vm.ProcessCommand.Execute(true);


            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, location, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });

            vm2.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                //bypass the customer lookup
                return true;
            });

            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", doProduct.ProductID);

            // The same one-day-either-side window as the other history tests, so all of them look
            // at the same set of records.
            List<DOProductSerialHistory> history = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(productSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            Assert.AreEqual(1, history.Count);
        }

        #endregion KitsetManualSale_PostedProductSerialHistory_Count

        #region KitsetManualSale_PostedProductSerialHistory_SerialMovementType

        /// <summary>
        /// Checks that the serial's history record is marked as a sale going out.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductSerialHistorySerialMovementType_Valid()
        {
            string location = "Auckland";
            string location2 = "Christchurch";
            Helper_AddProductLocation(location);
            Helper_AddProductLocation(location2);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            doProduct.TrackPurchasedSerialNumbers = false;
            doProduct.TrackSoldSerialNumbers = true;
            doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, location, 1, 100);
            vm.ProcessCommand.Execute(true);


            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, location, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });

            vm2.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                //bypass the customer lookup
                return true;
            });

            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", doProduct.ProductID);

            List<DOProductSerialHistory> history = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(productSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            // FirstOrDefault gives null on an empty list, so with no records the next line throws
            // NullReferenceException instead of failing the assertion.
            DOProductSerialHistory doProductHistory = history.FirstOrDefault();

            Assert.AreEqual(ProductSerialMovement.SaleOut, doProductHistory.SerialMovementType);
        }

        #endregion KitsetManualSale_PostedProductSerialHistory_SerialMovementType

        #region KitsetManualSale_PostedProductSerialHistory_Quantity

        /// <summary>
        /// Checks the quantity carried on the serial's history record.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductSerialHistoryQuantity_Valid()
        {
            string location = "Auckland";
            string location2 = "Christchurch";
            Helper_AddProductLocation(location);
            Helper_AddProductLocation(location2);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            doProduct.TrackPurchasedSerialNumbers = false;
            doProduct.TrackSoldSerialNumbers = true;
            doProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, location, 1, 100);
            vm.ProcessCommand.Execute(true);


            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, location, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });

            vm2.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                //bypass the customer lookup
                return true;
            });

            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", doProduct.ProductID);

            List<DOProductSerialHistory> history = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(productSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            DOProductSerialHistory doProductHistory = history.FirstOrDefault();

            // The expected 1 matches the 1 passed to Helper_ManualSaleSingleItem for this sale.
            Assert.AreEqual(1, doProductHistory.Quantity);
        }

        #endregion KitsetManualSale_PostedProductSerialHistory_Quantity
    }
}
