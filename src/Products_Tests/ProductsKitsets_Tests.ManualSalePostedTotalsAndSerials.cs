/*
 * These tests cover posting a manual sale of a kitset product. Each test builds its own fixture:
 * it adds two product locations, creates the kitset, and receives stock into Auckland through the
 * receive view model. It then posts a sale through the manual sale view model and reads the stored
 * result back through ClientProducts. The checks cover tax group, order number, quantity, line
 * total, stock counts and sold serial records. Steps must run in order: product settings are saved
 * before receiving, stock is received before the sale, and dialog answers are queued on
 * testUIVservice before the command that shows the dialog.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;

namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : ProductTestBase
    {
        /// <summary>
        /// Checks that the first line of the first posted Auckland transaction, after a one-item
        /// sale, has a TaxGroupID other than the default 0.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineTaxGroup_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            // The returned location object is kept so that its ProductLocationID can later filter
            // posted transactions and balances to Auckland.
            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            // CreateKitsetSuper400 returns only a product code, so the product object is fetched
            // by that code in the next step to get its ID.
            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            // The helper only builds the receive view model; nothing is stored until
            // ProcessCommand runs. Receiving first gives Auckland stock for the sale to draw from.
            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland);
            vm.ProcessCommand.Execute(true);

            // Product info is looked up by the product reference on the first line of the receive
            // transaction.
            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(vm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            // The sale is set up like the receive: the helper builds the view model at the same
            // location, and ProcessCommand then posts it.
            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland);
            vm2.ProcessCommand.Execute(true);

            // Posted transactions are filtered to the Auckland location ID. Indexing with [0]
            // means an empty result fails the test with an exception, not with an assertion
            // message.
            var postedtran = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true,false,auklocid.ProductLocationID,true);
            var tran = postedtran[0];
            var tranline = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var temp = tranline[0];

            // A TaxGroupID of 0 is the default for an unset integer, so the assert requires the
            // posting to have filled in a real group.
            Assert.AreNotEqual(0,temp.TaxGroupID);

        }
        /// <summary>
        /// Checks that posting keeps the order number the sale view model held before processing.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedOrderNumberSame_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland);
            vm.ProcessCommand.Execute(true);

            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(vm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland);
            // The order number is read before ProcessCommand, so the assert compares the value the
            // user would have seen with the stored one.
            var ordernum = vm2.CurrentTransaction.OrderNumber;
            vm2.ProcessCommand.Execute(true);

            var postedtran = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, auklocid.ProductLocationID, true);
            // FirstOrDefault returns null when nothing was posted at Auckland, and reading
            // OrderNumber on null in the assert would then throw.
            var tran = postedtran.FirstOrDefault();

            Assert.AreEqual(ordernum, tran.OrderNumber, "Order number changed");

        }

        /// <summary>
        /// Checks that a sale of 5 units is stored with a line quantity of 5. The receive of 10
        /// beforehand leaves enough stock.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedMultiQuantity_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            // This overload takes two extra numbers; the 10 here and the 5 in the sale helper are
            // the quantities later compared against stock and line values.
            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 10, 100);
            vm.ProcessCommand.Execute(true);

            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(vm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 5, 237.18);
            vm2.ProcessCommand.Execute(true);

            var postedtran = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, auklocid.ProductLocationID, true);
            var tran = postedtran.FirstOrDefault();
            var tranline = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            // Only the first line is checked, because a single-item sale is expected to produce
            // one line for the kitset.
            var transactionLine = tranline.FirstOrDefault();

            Assert.AreEqual(5, transactionLine.Quantity);

        }

        /// <summary>
        /// Checks the stored line total for a multi-unit sale. With 5 units at 237.18 each, the
        /// expected total is 5 × 237.18 = 1185.90.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedMultiQuantityTransactionLineTotal_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 10, 100);
            vm.ProcessCommand.Execute(true);

            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(vm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 5, 237.18);
            vm2.ProcessCommand.Execute(true);

            var postedtran = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, auklocid.ProductLocationID, true);
            var tran = postedtran.FirstOrDefault();
            var tranline = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var transactionLine = tranline.FirstOrDefault();

            // The expected value is a double literal, so the comparison uses the exact total
            // 1185.90 and allows no rounding tolerance.
            Assert.AreEqual(1185.90, transactionLine.TransactionLineTotal);

        }

        /// <summary>
        /// Checks a one-unit sale. The receive uses 75 and the sale uses 100, and the asserted
        /// total of 100 shows the line total comes from the sale figure, not the receive figure.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineTotal_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 1, 75);
            vm.ProcessCommand.Execute(true);

            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(vm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 1, 100);
            vm2.ProcessCommand.Execute(true);

            var postedtran = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true,false,auklocid.ProductLocationID,true);
            var tran = postedtran[0];
            var tranline = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(tran.ProductTransactionID);
            var temp = tranline[0];

            Assert.AreEqual(100, temp.TransactionLineTotal);

        }

        /// <summary>
        /// Checks that the product-wide in-stock quantity drops by the 2 units sold. A snapshot is
        /// taken after the receive of 5 and compared with a fresh read after the sale.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedProductInfoInStockQuantity_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland,5,100);
            vm.ProcessCommand.Execute(true);
            // This snapshot must be taken before the sale runs, because the assert subtracts 2
            // from it. Taken later, the snapshot would already include the sale.
            DOProductInfo info = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(kitsetProduct.ProductID);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 2,150);
            vm2.ProcessCommand.Execute(true);
            DOProductInfo info2 = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(kitsetProduct.ProductID);

            // With 5 received, the expected sequence is 5 before the sale and 3 after it.
            Assert.AreEqual(info.InStockQuantity - 2 , info2.InStockQuantity);

        }

        /// <summary>
        /// Makes the same check as the product info test, but on the balance for the kitset at the
        /// Auckland location only.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedProductBalanceInStockQuantity_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland,5,100);
            vm.ProcessCommand.Execute(true);
            // Reading the balance per product and location keeps stock held elsewhere out of the
            // comparison.
            DOProductBalance bal = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(kitsetProduct.ProductID, auklocid.ProductLocationID);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 2,150);
            vm2.ProcessCommand.Execute(true);
            DOProductBalance bal2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(kitsetProduct.ProductID, auklocid.ProductLocationID);

            Assert.AreEqual(bal.InStockQuantity - 2 , bal2.InStockQuantity);

        }

        /// <summary>
        /// Checks that a serial entered during the sale is stored as a stock serial record for the
        /// kitset.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductStockSerialNotNull_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            // Serial tracking is switched on for sales only, so the receive needs no serials and
            // the sale does. The product is saved and the returned object is reassigned before any
            // transaction uses it.
            kitsetProduct.TrackPurchasedSerialNumbers = false;
            kitsetProduct.TrackSoldSerialNumbers = true;
            kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(kitsetProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 1, 100);
            vm.ProcessCommand.Execute(true);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 1, 250);
            // Responders run in the order they are queued. This one answers the serial number
            // dialog: it enters TEST001 manually, adds it, confirms, and returns true as the
            // dialog result.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm2.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm2.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm2.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            // Opening the serial dialog takes the first queued responder, so the enqueue above
            // must happen before this call.
            vm2.SerialNumberCommand.Execute(true);
            // A second true answer is queued before processing, so that any dialog ProcessCommand
            // shows gets an answer without waiting on user input.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                return true;
            });
            vm2.ProcessCommand.Execute(true);

            // The serial is looked up by both its text and the kitset ID. A null result means the
            // sale did not store a record under this product.
            DOProductStockSerial productSerial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", kitsetProduct.ProductID);

            Assert.IsNotNull(productSerial);

        }

        /// <summary>
        /// Checks that the stored serial ends up with status Sold after the sale posts. The setup
        /// repeats the serial flow from the previous test.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedProductStockSerialStatus_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            kitsetProduct.TrackPurchasedSerialNumbers = false;
            kitsetProduct.TrackSoldSerialNumbers = true;
            kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(kitsetProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 1, 100);
            vm.ProcessCommand.Execute(true);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 1, 250);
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
                return true;
            });
            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", kitsetProduct.ProductID);

            // If the lookup returns null, reading SerialStatus throws, so a missing record fails
            // with an exception and not with an assertion.
            Assert.AreEqual(ProductSerialStatus.Sold, productSerial.SerialStatus);

        }

        /// <summary>
        /// Checks that the stored serial is linked to the kitset product itself through
        /// ProductIDRef.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSalePostedProductStockSerialProductID_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            kitsetProduct.TrackPurchasedSerialNumbers = false;
            kitsetProduct.TrackSoldSerialNumbers = true;
            kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(kitsetProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 1, 100);
            vm.ProcessCommand.Execute(true);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 1, 250);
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
                return true;
            });
            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", kitsetProduct.ProductID);

            // kitsetProduct is the object returned by SaveProduct, so its ProductID is the stored
            // one.
            Assert.AreEqual(kitsetProduct.ProductID, productSerial.ProductIDRef);

        }

        /// <summary>
        /// Checks the unit cost recorded on the sold serial when average costing and latest-cost
        /// updating are turned on.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedProductStockSerialUnitCost_Valid()
        {
            string auckland = "Auckland";
            string christchurch = "Christchurch";

            DOProductLocation auklocid = Helper_AddProductLocation(auckland);
            DOProductLocation chchlocid = Helper_AddProductLocation(christchurch);

            // Costing settings are changed and saved before the kitset is created and any
            // transaction runs, so the receive and the sale are both processed under them.
            MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Average;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            // The Cinch mediator broadcasts the settings change to registered listeners, so
            // components that hold the application settings can react before the next steps run.
            Cinch.Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            string kitsetCode = CreateKitsetSuper400();

            DOProduct kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);
            kitsetProduct.TrackPurchasedSerialNumbers = false;
            kitsetProduct.TrackSoldSerialNumbers = true;
            // Latest and average purchase and shipping costs are set directly on the product and
            // saved before the receive. The receive at 100 and the sale are then processed
            // starting from these values.
            kitsetProduct.LatestShippingCost = 20;
            kitsetProduct.LatestPurchaseCost = 90;
            kitsetProduct.AverageShippingCost = 25;
            kitsetProduct.AveragePurchaseCost = 100;
            kitsetProduct = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(kitsetProduct);

            ReceiveProductsViewModel vm = Helper_ReceiveProductSingleItem(kitsetCode, auckland, 1, 100);
            vm.ProcessCommand.Execute(true);

            ManualSaleProductsViewModel vm2 = Helper_ManualSaleSingleItem(kitsetCode, auckland, 1, 250);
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
                return true;
            });
            vm2.ProcessCommand.Execute(true);

            DOProductStockSerial productSerial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", kitsetProduct.ProductID);

            // The expected cost is a decimal literal, so UnitCost is compared as an exact decimal
            // value.
            Assert.AreEqual(120.0m, productSerial.UnitCost);

        }
    }
}
