/*
 * Exercises kitset receiving through ReceiveProductsViewModel against the products client, in two
 * groups. Save-only tests mark a kitset made by CreateKitsetSuper400 for serial tracking or seed
 * its cost fields. They answer the serial-entry and save-choice dialogs through responders queued
 * on testUIVservice, then read back stock serial rows or the stored LatestPurchaseCost. Posted
 * tests run ProcessCommand once or twice and compare the balance, product info, stock rows and
 * order number read back afterward. Every test adds the two named locations first and receives
 * into the first. Responders are queued before the command whose dialog they answer, in the order
 * those dialogs appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using Mellelix;
using Mellelix.ViewModels;
using Mellelix.DataObjects.Products;

namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : Mellelix.Tests.Bases.ProductTestBase
    {
        #region receiving
        /// <summary>
        /// Quantity 3 with three distinct manual serials is the matched case: after a save-only
        /// receipt, three stock serial rows are expected at the first location, one for each serial
        /// entered.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceiveSaveOnlyProductStockSerialMultipleSerials_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            // CreateKitsetSuper400 returns only the product code, so the product is loaded by code
            // before its serial flags can be changed and saved.
            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;

            // The value returned by SaveProduct replaces the local object, and the lookup at the
            // end of the test uses product.ProductID from this returned instance.
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            // The helper builds the receipt view model for this product at the first location;
            // quantity 3 is what the three serials below are counted against.
            ReceiveProductsViewModel receiveProductVM = Helper_ReceiveProductSingleItem(productCode, locationName1, quantity: 3, rate: 100);

            // Responders are taken from a queue, so this one is enqueued before
            // SerialNumberCommand runs. The lambda captures receiveProductVM, fills its
            // SerialNumbersVM only when a dialog result is requested, and returns true as that
            // result.
            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                // Each value is set and then added before the next one is set, giving three
                // separate serials for the three units received.
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST001";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST002";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST003";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                // OKCommand confirms the serial list inside the responder, before it returns, so
                // the receipt carries the serials when SaveCommand runs later.
                receiveProductVM.SerialNumbersVM.OKCommand.Execute(true);

                return true;
            }));

            receiveProductVM.SerialNumberCommand.Execute(true);

            // This responder is enqueued only after SerialNumberCommand has run, so it is left for
            // the dialog opened by SaveCommand, where it picks the SaveOnly option on
            // ManageLocationTransactionsVM.
            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                receiveProductVM.ManageLocationTransactionsVM.ButtonSelection = Mellelix.ViewModels.ManageReceiveProductsTransactionsViewModel.TransactionOption.SaveOnly;
                return true;
            }));
            // A ValidationException from the save is swallowed so the test always reaches the
            // assertion; the stored serial count, not whether the save threw, decides the result.
            try
            {
                receiveProductVM.SaveCommand.Execute(true);
            }
            catch (Mellelix.CommonUtilities.Exceptions.ValidationException vex)
            {
                // not interested
                System.Console.WriteLine("");
            }

            // Serial rows are read for the first location and this product only, so rows for other
            // products or locations are not counted.
            List<DOProductStockSerial> productSerials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(location1.ProductLocationID, product.ProductID);

            Assert.AreEqual(3, productSerials.Count);
        }

        /// <summary>
        /// Same flow as the first test, but with AllowMultipleQtySerialNum on and three serials
        /// entered against quantity 1; the assertion expects no serial rows at the location
        /// afterward.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlySettingAllowMultipleQuantitiesPerSerialMultiSerial_Invalid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            // The two tests that set this flag differ only in quantity and serial count: one unit
            // with three serials here, three units with one serial in the next test.
            product.AllowMultipleQtySerialNum = true;

            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            // Quantity 1 is fewer units than the three serials entered below.
            ReceiveProductsViewModel receiveProductVM = Helper_ReceiveProductSingleItem(productCode, locationName1, quantity: 1, rate: 100);

            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST001";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST002";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST003";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                receiveProductVM.SerialNumbersVM.OKCommand.Execute(true);

                return true;
            }));

            receiveProductVM.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                receiveProductVM.ManageLocationTransactionsVM.ButtonSelection = Mellelix.ViewModels.ManageReceiveProductsTransactionsViewModel.TransactionOption.SaveOnly;
                return true;
            }));
            // Any exception from the save is ignored, so the outcome is judged only by the serial
            // rows read afterward, which this test expects to number 0.
            try
            {
                receiveProductVM.SaveCommand.Execute(true);
            }
            catch (Mellelix.CommonUtilities.Exceptions.ValidationException vex)
            {
                // not interested
                System.Console.WriteLine("");
            }

            List<DOProductStockSerial> productSerials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(location1.ProductLocationID, product.ProductID);

            Assert.AreEqual(0, productSerials.Count);
        }

        /// <summary>
        /// One serial against quantity 3 with AllowMultipleQtySerialNum on; exactly one stock
        /// serial row is expected, matching the single serial value entered.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlySettingAllowMultipleQuantitiesPerSerialOneSerial_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;

            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            ReceiveProductsViewModel receiveProductVM = Helper_ReceiveProductSingleItem(productCode, locationName1, quantity: 3, rate: 100);

            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                // Only one serial is added before OKCommand, unlike the three added in the two
                // tests above.
                receiveProductVM.SerialNumbersVM.ManualSerialNumber = "TEST001";
                receiveProductVM.SerialNumbersVM.AddFromManualCommand.Execute(true);
                
                receiveProductVM.SerialNumbersVM.OKCommand.Execute(true);

                return true;
            }));

            receiveProductVM.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(new Func<bool>(() =>
            {
                receiveProductVM.ManageLocationTransactionsVM.ButtonSelection = Mellelix.ViewModels.ManageReceiveProductsTransactionsViewModel.TransactionOption.SaveOnly;
                return true;
            }));
            try
            {
                receiveProductVM.SaveCommand.Execute(true);
            }
            catch (Mellelix.CommonUtilities.Exceptions.ValidationException vex)
            {
                // not interested
                System.Console.WriteLine("");
            }

            List<DOProductStockSerial> productSerials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(location1.ProductLocationID, product.ProductID);

            Assert.AreEqual(1, productSerials.Count);
        }

        /// <summary>
        /// Seeds known cost values, turns Products_UpdateLatestCost off, then receives one unit at
        /// rate 100 and checks the stored LatestPurchaseCost.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceiveSaveOnlyLatestCostUpdated_Invalid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            // Each cost field gets a distinct value (latest shipping 20, latest purchase 90,
            // average shipping 25, average purchase 100), so a changed field can be told apart
            // from an untouched one; the rate of 100 used below differs from the latest purchase
            // cost of 90.
            product.LatestShippingCost = 20M;
            product.LatestPurchaseCost = 90M;
            product.AverageShippingCost = 25M;
            product.AveragePurchaseCost = 100M;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            // The setting is changed on the shared MainVM context, saved through ClientSecurity,
            // then announced through the mediator so colleagues registered for that message can
            // react before the receipt view model is built.
            MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = false;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1, quantity: 1, rate: 100);
            // Unlike the serial tests, no dialog responder is queued before SaveCommand and no
            // ValidationException is caught here, so an exception from the save fails the test.
            receivePostedVM.SaveCommand.Execute(true);

            // The product is reloaded by ID instead of reusing the local object, so the assertion
            // sees the value held in storage after the receipt.
            DOProduct dbProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            // Expecting 90 means the receipt at rate 100 left the seeded latest purchase cost as
            // it was.
            Assert.AreEqual(90M, dbProduct.LatestPurchaseCost);
        }

        /// <summary>
        /// Same seeding and receipt as the previous test, but with Products_UpdateLatestCost
        /// switched on; the assertion still expects the seeded 90.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyLatestCostUpdatedTrue_Invalid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            product.LatestShippingCost = 20M;
            product.LatestPurchaseCost = 90M;
            product.AverageShippingCost = 25M;
            product.AveragePurchaseCost = 100M;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            // Saving and then notifying in the same order as the previous test means only the
            // flag's value differs between the two tests.
            MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1, quantity: 1, rate: 100);
            receivePostedVM.SaveCommand.Execute(true);

            DOProduct dbProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            Assert.AreEqual(90M, dbProduct.LatestPurchaseCost);
        }

        /// <summary>
        /// Two posted receipts of the same product at the first location; the balance is read after
        /// each, and Allocated must match between the two readings.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedBalanceAllocatedUnchanged_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            // ProcessCommand is used here instead of SaveCommand, and no dialog responder is
            // queued before it.
            receivePostedVM.ProcessCommand.Execute(true);

            // The balance key comes from the processed transaction itself: the first line's
            // ProductIDReference and the transaction's LocationToID, so the lookup matches
            // whatever product and location the receipt recorded.
            DOProductBalance productBalance1 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            // The variable is reassigned to a new view model, so productBalance1 keeps only the
            // figures read after the first receipt.
            receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductBalance productBalance2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            Assert.AreEqual(productBalance1.Allocated, productBalance2.Allocated);
        }

        /// <summary>
        /// Same two-receipt sequence as the Allocated test, comparing BackOrder between the two
        /// readings instead.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedBalanceBackOrderUnchanged_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductBalance productBalance1 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductBalance productBalance2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            Assert.AreEqual(productBalance1.BackOrder, productBalance2.BackOrder);
        }

        /// <summary>
        /// Checks that the order number survives posting: the value is read from the view model
        /// after ProcessCommand and compared with the posted transaction read back from storage.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedOrderNumberSame_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            // The order number is captured from the view model right after processing, before
            // anything is read back.
            String newOrderNumber = receivePostedVM.CurrentTransaction.OrderNumber;

            // Posted transactions are fetched for the selected destination location.
            // FirstOrDefault returns null for an empty list, and reading OrderNumber from null
            // then throws before the assertion message can be shown.
            List<DOProductTransaction> transactions = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, receivePostedVM.SelectedToLocation.ProductLocationID, false);
            DOProductTransaction newTransaction = transactions.FirstOrDefault();

            Assert.AreEqual(newOrderNumber, newTransaction.OrderNumber, "Order number changed");
        }

        /// <summary>
        /// Asserts only that one posted receipt leaves a balance record for the product and
        /// location taken from the transaction.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedNullBalance_Invalid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductBalance productBalance = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            Assert.IsNotNull(productBalance, "Product balance should have saved");
        }

        /// <summary>
        /// One posted receipt using the helper's default quantity; the expected InStockQuantity of
        /// 1 at this location ties that default to a single unit.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedBalanceInStockQuantity_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductBalance productBalance = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference, receivePostedVM.CurrentTransaction.LocationToID);

            Assert.AreEqual(1, productBalance.InStockQuantity);
        }

        /// <summary>
        /// Product info is read by product ID with no location, so it reflects the product as a
        /// whole; after two posted receipts the second reading must be exactly one higher, e.g. 1
        /// then 2.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductInfoInStockQuantity_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            // The first reading is taken after the first receipt has been processed, so the
            // comparison isolates the effect of the second receipt alone.
            DOProductInfo productInfo1 = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference);

            receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            DOProductInfo productInfo2 = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference);

            Assert.AreEqual(productInfo1.InStockQuantity + 1, productInfo2.InStockQuantity);
        }
        /// <summary>
        /// Stock rows come back for the whole destination location and are then narrowed to the
        /// received product before the first one is taken.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockNotNull_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            List<DOProductStock> productStocks = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(receivePostedVM.CurrentTransaction.LocationToID, false);
            // Filtering on the first transaction line's product ID keeps rows for other products
            // at the same location out of the check.
            productStocks = productStocks.Where(x => x.ProductID == receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            DOProductStock productStock = productStocks.FirstOrDefault();

            Assert.IsNotNull(productStock);
        }

        /// <summary>
        /// Same lookup as the previous test, now checking that ReceivedQuantity is 1 after one
        /// posted receipt with the helper's default quantity.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockReceivedQuantity_Valid()
        {
            string locationName1 = "Auckland";
            string locationName2 = "Christchurch";

            DOProductLocation location1 = Helper_AddProductLocation(locationName1);
            DOProductLocation location2 = Helper_AddProductLocation(locationName2);

            string productCode = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            ReceiveProductsViewModel receivePostedVM = Helper_ReceiveProductSingleItem(productCode, locationName1);
            receivePostedVM.ProcessCommand.Execute(true);

            List<DOProductStock> productStocks = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(receivePostedVM.CurrentTransaction.LocationToID, false);
            productStocks = productStocks.Where(x => x.ProductID == receivePostedVM.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            // If no row matched the product, productStock is null, and the assertion below throws
            // when it reads ReceivedQuantity instead of comparing.
            DOProductStock productStock = productStocks.FirstOrDefault();

            Assert.AreEqual(1, productStock.ReceivedQuantity);
        }
        #endregion
    }
}
