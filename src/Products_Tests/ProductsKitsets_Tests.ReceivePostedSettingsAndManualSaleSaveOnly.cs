/*
 * Tests kitset products by driving the receive-products and manual-sale view models the way the UI
 * would, then reading the results back through ClientProducts queries. Each test creates its own
 * two locations and a kitset product, and changes product flags or costs where it needs to. Any
 * dialog a command opens is answered by a lambda placed on
 * testUIVservice.ShowDialogResultResponders before that command runs, in the order the dialogs
 * appear. The cost tests change Products_UpdateLatestCost on the shared MainVM settings context,
 * save it and broadcast the change; they do not restore it. The manual-sale tests first receive
 * stock and then save a sale without processing it.
 */
using Cinch;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;

namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : ProductTestBase
    {
        /// <summary>
        /// Expects a receive of quantity 1 that carries three manual serials to be rejected even
        /// though AllowMultipleQtySerialNum is on, so that no stock serial rows are written for
        /// Auckland.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedSettingAllowMultipleQuantitiesPerSerialMultiSerial_Invalid()
        {
            //create location
            string loc1 = "Auckland";
            // Every test creates both locations, but only pl1's ProductLocationID is used in its
            // queries.
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            // The returned product code is the only handle on the new kitset; the product is
            // looked up by it on the next step.
            string productCode = CreateKitsetSuper400();

            //setup kitset with track purchase and sold serials
            //as well as allow multiple qty per serial

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            // Both serial tracking flags are set so that receiving goes through the serial-number
            // dialog, which the responders below answer.
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;
            // SaveProduct's return value replaces the local object, so product.ProductID used in
            // the later query comes from the saved product.
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // The third argument differs between the two serial tests (1 here, 3 in the one-serial
            // test), so it is the received quantity that the serial count is checked against; the
            // fourth, 100, matches the cost that the latest-cost test later expects.
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1, 1, 100);

            //setup the serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {                
                // ManualSaleProductsViewModel-style entry: ManualSerialNumber must be set before
                // each AddFromManualCommand, since the command adds whatever value is current, so
                // three set/execute pairs give three serials for a quantity of 1.
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);

                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);

                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);

                // OKCommand accepts the entered serials and closes the dialog; the lambda then
                // returns true as that dialog's result.
                rpvm.SerialNumbersVM.OKCommand.Execute(true);

                return true;
            }
            );
            // This command opens the serial dialog, which takes the responder queued just above;
            // queuing it after the command would leave that dialog without an answer.
            rpvm.SerialNumberCommand.Execute(true);


            //setup the dialog after the serial numbers grid
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {                
                // Queued second, so it answers the transaction-options dialog shown during
                // processing, after the serial dialog's responder has been used.
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.Yes_ShowTransactionAfterProccessing;

                return true;
            }
            );

            //process transaction
            try
            {
                // The ValidationException is caught so that a rejected receive does not end the
                // test; the real check is the stock-serial count afterwards.
                rpvm.ProcessCommand.Execute(true);
            }
            catch(ValidationException vex)
            {
                Console.WriteLine("");
            }

            // Reads the stored serials for this product at pl1 only; a rejected receive should
            // leave this list empty.
            var prodStockSerials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(pl1.ProductLocationID, product.ProductID);

            Assert.AreEqual(0, prodStockSerials.Count);
        }

        /// <summary>
        /// With AllowMultipleQtySerialNum on, one serial may cover several units, so receiving 3
        /// units under a single serial should pass validation and store exactly one serial row.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedSettingAllowMultipleQuantitiesPerSerialOneSerial_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            //setup kitset with track purchase and sold serials
            //as well as allow multiple qty per serial

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // Quantity 3 against the single serial entered below is the case the multiple-quantity
            // setting is meant to allow.
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1, 3, 100);

            //setup the serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Only one serial is added before OK; without the multiple-quantity setting this
                // would not cover 3 units.
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);

                rpvm.SerialNumbersVM.OKCommand.Execute(true);

                return true;
            }
            );
            rpvm.SerialNumberCommand.Execute(true);


            //setup the dialog after the serial numbers grid
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.Yes_ShowTransactionAfterProccessing;

                return true;
            }
            );

            //process transaction
            try
            {
                // A ValidationException is still caught here, so a wrongly rejected receive shows
                // up as a count of 0 instead of 1 at the assertion.
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException vex)
            {
                Console.WriteLine("");
            }

            var prodStockSerials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(pl1.ProductLocationID, product.ProductID);

            // Exactly one row is expected: one serial recorded once, not once per unit received.
            Assert.AreEqual(1, prodStockSerials.Count);
        }

        /// <summary>
        /// With Products_UpdateLatestCost off, receiving at a cost of 100 must leave
        /// LatestPurchaseCost at its seeded value of 90.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedLatestCostUpdated_Invalid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            // Serial tracking is switched off so that ProcessCommand runs without the serial
            // dialog and needs no queued responders.
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;

            //setup the new latest/average cost to be checked after receive posted
            product.LatestShippingCost = 20;
            // 90 is seeded apart from the 100 used in the receive, so the assertion can tell
            // whether the receive overwrote it.
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //setting
            MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = false;
            // The setting is saved and then announced through the Mediator message so that
            // colleagues registered for "Admin.AppSettingsChangedMessage" pick up the new value
            // before the receive runs.
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            // Receives 1 unit at 100 into Auckland.
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1, 1, 100);

            //process transaction without serials
            rpvm.ProcessCommand.Execute(true);

            // The product is read again from the store, because the local product object still
            // holds the values it had before processing.
            var prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            // Setting off: the result is 90, the pre-receive value, not the received 100.
            Assert.AreEqual(90, prod.LatestPurchaseCost);
        }

        /// <summary>
        /// Mirror of the previous test with Products_UpdateLatestCost on, so the receive should
        /// move LatestPurchaseCost from 90 to the received 100.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedLatestCostUpdated_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;

            //setup the new latest/average cost to be checked after receive posted
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //setting
            MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            // Save and broadcast are both needed, in the same order as in the previous test, so
            // the receive sees the setting as true.
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1, 1, 100);

            //process transaction without serials
            rpvm.ProcessCommand.Execute(true);

            var prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            // Setting on: the seeded 90 is replaced by 100, the cost passed to the receive helper.
            Assert.AreEqual(100, prod.LatestPurchaseCost);
        }

        #region manual sale

        /// <summary>
        /// Receives stock first so the location holds quantity to sell, then saves a manual sale
        /// without processing it and expects at least one saved transaction at pl1.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionAdded_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            // Processing the receive is what posts the stock; only after this does the manual sale
            // have stock to draw from.
            rpvm.ProcessCommand.Execute(true);
            // Looks up product info through the first receive line's ProductIDReference, which
            // requires the processed transaction to have at least one line.
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            // SaveCommand stores the sale as a saved transaction; the queries below read saved
            // transactions, not processed ones.
            vm.SaveCommand.Execute(true);

            // The manual-sale tests all use the same flag combination and filter by pl1, so only
            // the Auckland sale is expected here.
            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);

            Assert.AreNotEqual(0, trans.Count, "Manual Sale transaction not saved");
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineAdded_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            // Same saved-transaction query as the previous test; its first entry is taken as the
            // manual sale just saved.
            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            // Indexing with [0] assumes the list is not empty; an empty result throws here and
            // fails the test before its assertion.
            var tran = trans[0];
            // Lines are loaded separately by the transaction's ProductTransactionID, since the
            // saved transaction list is used only to find that ID.
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);

            Assert.AreNotEqual(0, translines.Count, "Manual Sale transaction lines not saved");
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineProductCode_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            var tran = trans[0];
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            // The single-item helper is expected to create one line, so translines[0] is the
            // kitset line.
            var transline = translines[0];

            // The line keeps the kitset's own product code, not the codes of its components.
            Assert.AreEqual(productCode, transline.ProductCode);
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineProductID_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            var tran = trans[0];
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var transline = translines[0];

            // ProductIDReference must equal the ID of the saved kitset, tying the line back to the
            // product record.
            Assert.AreEqual(product.ProductID, transline.ProductIDReference);
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineQuantity_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            var tran = trans[0];
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var transline = translines[0];

            // The helper is called with only code and location, and the saved line is expected to
            // hold quantity 1.
            Assert.AreEqual(1, transline.Quantity);
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineRate_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            var tran = trans[0];
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var transline = translines[0];

            // The rate is compared as the double 100d so that the assertion compares with the same
            // type as Rate.
            Assert.AreEqual(100d, transline.Rate);
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineTaxGroup_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);
            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            var tran = trans[0];
            var translines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var transline = translines[0];

            // Any non-zero TaxGroupID passes; the test checks only that the saved line was given a
            // tax group, not which one.
            Assert.AreNotEqual(0d, transline.TaxGroupID);
        }

        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlyOrderNumberSame_Valid()
        {
            //create location
            string loc1 = "Auckland";
            string loc2 = "Christchurch";
            DOProductLocation pl1 = Helper_AddProductLocation(loc1);
            DOProductLocation pl2 = Helper_AddProductLocation(loc2);

            string productCode = CreateKitsetSuper400();

            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            //create product qty for transaction to sell
            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(productCode, loc1);
            rpvm.ProcessCommand.Execute(true);
            var prodInfo = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //create manual sale
            ManualSaleProductsViewModel vm = Helper_ManualSaleSingleItem(productCode, loc1);

            // The order number is captured before saving so the test can check that saving keeps
            // it instead of assigning a new one.
            var ordStr = vm.CurrentTransaction.OrderNumber;

            vm.SaveCommand.Execute(true);

            var trans = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, pl1.ProductLocationID, true);
            // FirstOrDefault returns null on an empty list, so the following line then fails with
            // a NullReferenceException and not with the "Order number changed" message.
            var tran = trans.FirstOrDefault();

            // The saved transaction must carry the same order number the view model showed before
            // SaveCommand ran.
            Assert.AreEqual(ordStr, tran.OrderNumber, "Order number changed");
        }

        #endregion
    }
}
