/*
 * MSTest cases that drive the receive-products view model returned by
 * Helper_ReceiveProductSingleItem and then read the stored results back through the client
 * helper's product queries. Each test adds two product locations and one product, and may also
 * turn on serial tracking or change the latest-cost setting. It then starts a single-line receipt
 * and runs either SaveCommand (save only) or ProcessCommand (save and post, per the comment in the
 * last test). Dialogs raised during a command are answered by lambdas queued on
 * testUIVservice.ShowDialogResultResponders, so each responder must be queued before the command
 * that opens its dialog. The assertions then check the balances, stock rows, stock serials, order
 * numbers or product costs that the command left behind.
 */
using System;
using System.Linq;
using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Products_Tests
{
    /// <summary>
    /// The class declares no state of its own. Every method builds its locations and product with
    /// helpers inherited from ProductTestBase, answers dialogs through the inherited
    /// testUIVservice, and reads results through the client helper on TestBase.MainVM or on the
    /// view model itself. The same location descriptions and product code are reused in every test.
    /// </summary>
    [TestClass]
    public class ProductsReceiveProduct_Tests : ProductTestBase
    {
        /// <summary>
        /// Posts one receipt and checks that the product's balance list holds a row whose
        /// InStockQuantity is 1. The balances are read through the receive view model's own
        /// CurrentClientHelper rather than through TestBase.MainVM. The call without quantity and
        /// cost arguments is expected to yield exactly one unit.
        /// </summary>
        [TestMethod]
        public void ReceiveProduct_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            // Both descriptions are registered as locations, but only the "from" description is
            // passed to the receive helper. Later lookups use the transaction's LocationToID,
            // whichever location the view model set as the destination.
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            // ProcessCommand runs the save-and-post path, as opposed to SaveCommand in the
            // save-only tests. Balances are queried only after it returns.
            receiveProductsVM.ProcessCommand.Execute(true);
            var balances = receiveProductsVM.CurrentClientHelper.ClientProducts.GetProductBalances(product);


            //Assert 
            Assert.IsNotNull(balances, "Product balance not saved");
            // IsNotNull only rules out a null list. An empty list passes that check, and
            // FirstOrDefault then yields null, so this line throws a NullReferenceException
            // instead of reporting an assertion message.
            Assert.AreEqual(1, balances.FirstOrDefault().InStockQuantity);

        }

        /// <summary>
        /// Saves without posting, then looks up saved transactions at the destination location. It
        /// checks that the order number the view model held after the save matches the one the
        /// query returns.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyOrderNumberSame_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            // Read after SaveCommand, so any number assigned during the save is what gets
            // compared.
            var orderNumber = receiveProductsVM.CurrentTransaction.OrderNumber;

            // A fresh InfViewModelBase is built only to reach a client helper. The lookup
            // therefore goes through a separate query path and not through the receive view
            // model's in-memory transaction.
            var baseVm = new InfViewModelBase();
            var transactions = baseVm.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(
                true, false, receiveProductsVM.SelectedToLocation.ProductLocationID, false);
            // Takes the first saved transaction found at that location. If the query returns none,
            // transaction is null and the assertion line throws rather than failing with the
            // "Order number changed" message.
            var transaction = transactions.FirstOrDefault();

            //Assert 
            Assert.AreEqual(orderNumber, transaction.OrderNumber, "Order number changed");

        }

        /// <summary>
        /// Runs two save-only receipts for the same product and location and expects
        /// InStockQuantity to be identical after each, so saving without posting must not change
        /// stock on hand. For example, if the first read gives 0, the second must also give 0.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyBalanceInStockQuantityUnchanged_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            // Product and location come from the first transaction line and LocationToID. The
            // lookup therefore follows the destination the view model chose, not the description
            // given to the helper.
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            // A second view model is created for the second receipt, and the variable is
            // reassigned. The second lookup then reads through the new transaction's line and
            // destination.
            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            var balance2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);


            //Assert 
            Assert.AreEqual(balance.InStockQuantity, balance2.InStockQuantity);

        }

        /// <summary>
        /// Same two save-only receipts as the previous test, comparing Allocated instead of
        /// InStockQuantity. Both reads must return a balance row, otherwise the property access in
        /// the assertion throws.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyBalanceAllocatedUnchanged_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            // Captured between the two saves, so the comparison isolates the effect of the second
            // save-only receipt.
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            var balance2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);


            //Assert 
            Assert.AreEqual(balance.Allocated, balance2.Allocated);
        }

        /// <summary>
        /// Same two-receipt pattern again, comparing BackOrder. Together with the two tests above,
        /// it covers in-stock, allocated and back-order quantities for the save-only path.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyBalanceBackOrderUnchanged_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.SaveCommand.Execute(true);
            var balance2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);


            //Assert 
            Assert.AreEqual(balance.BackOrder, balance2.BackOrder);
        }

        /// <summary>
        /// A serial-tracked product is received with a quantity of 1 but given three serial
        /// numbers. The test expects the save to be refused and no stock-serial rows to exist
        /// afterwards. Other tests check that the trailing helper arguments 3 and 100 give UnitCost
        /// 100 and TotalCost 300, which is how the quantity 1 and cost 100 here are read.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyProductStockSerialMultipleSerials_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            // Both tracking flags are set and the product is saved again before the receipt is
            // built. The receive view model is therefore created against a product that already
            // tracks serials.
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            // The result of SaveProduct replaces the local product, so ProductID in the final
            // query comes from what SaveProduct returned.
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // rpvm is created before the responders are queued, because the lambdas capture it and
            // act on its SerialNumbersVM and ManageLocationTransactionsVM when the dialogs open.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);
            //we add 3 serial numbers 
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Runs when the serial-number dialog is shown. Each serial is typed into
                // ManualSerialNumber and added with AddFromManualCommand, which collects three
                // entries, and OKCommand then confirms them. Returning true is the dialog result
                // handed back.
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;

            });
            // SerialNumberCommand opens the serial dialog. The responder queued just above has to
            // be in the queue before this call so it is there when the dialog appears.
            rpvm.SerialNumberCommand.Execute(true);

            //we try to add just one
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                {
                    // Answers the dialog raised during the save by choosing CreateNew on
                    // ManageLocationTransactionsVM.
                    rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                    return true;
                });
            try
            {
                // A refused save may surface as a ValidationException. It is caught so the test
                // goes on to count what was stored rather than ending on the exception.
                rpvm.SaveCommand.Execute(true);
            }
            catch (ValidationException)
            {
                // The empty write gives the catch block a body. The exception itself is not
                // inspected, so the outcome rests entirely on the serial count below.
                Console.WriteLine("");
            }

            //we check that none saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(0, stockSerials.Count);

        }

        /// <summary>
        /// Same as the previous test but with a quantity of 3, matching the three serial numbers,
        /// so all three are expected to be stored. If a ValidationException is thrown, it is caught
        /// and the count assertion reports the failure.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyProductStockSerialMultipleSerials_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            // The "from" location is kept, because the stock-serial count below is queried by its
            // ProductLocationID.
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A quantity of 3 with three serials entered gives one serial per unit.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);

            //we add 3 serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            // The queued responder enters TEST001 to TEST003 before the save responder is queued,
            // so the two dialogs are answered in the order they open.
            rpvm.SerialNumberCommand.Execute(true);

            //we save
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                // The same catch pattern as the invalid case. Here, reaching the assertion with
                // three rows is the expected path.
                rpvm.SaveCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check 3 saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(3, stockSerials.Count);
        }


        /// <summary>
        /// With AllowMultipleQtySerialNum on, a quantity of 1 with three serial numbers is still
        /// expected to be refused and to leave no stock-serial rows.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlySettingAllowMultipleQuantitiesPerSerialMultiSerial_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            // This flag is the only setup difference from the earlier save-only serial tests. It
            // lets one serial number cover more than one unit.
            product.AllowMultipleQtySerialNum = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A quantity of 1 is fewer units than the three serials entered below, which is the
            // case the test expects to be refused.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);
            //we add 3 serial numbers 
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;

            });
            rpvm.SerialNumberCommand.Execute(true);

            //we try to add just one - should fail
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Even though the save is expected to fail, the responder is still queued, so a
                // dialog that opens before validation has an answer.
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                // Any ValidationException from the refused save is swallowed below. The count of 0
                // is then the only check.
                rpvm.SaveCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check that none saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(0, stockSerials.Count);

        }

        /// <summary>
        /// With AllowMultipleQtySerialNum on, three units saved under one serial number are
        /// expected to produce exactly one stock-serial row. For example, 3 units with the single
        /// serial TEST001 should give a count of 1.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlySettingAllowMultipleQuantitiesPerSerialOneSerial_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A quantity of 3 against one serial only passes because of the
            // AllowMultipleQtySerialNum flag set above.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);

            //we add 1 serial number
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // Only one serial is added before OK, unlike the three-serial tests.
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we save - should succeed
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                // A refusal would be caught below and reported by the count assertion expecting 1.
                rpvm.SaveCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check 1 saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(1, stockSerials.Count);
        }

        /// <summary>
        /// Sets LatestPurchaseCost to 90 and AveragePurchaseCost to 100, turns
        /// Products_UpdateLatestCost off, and receives one unit at 100 with save only. It expects
        /// LatestPurchaseCost to stay 90.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyLatestCostUpdated_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            // Tracking is turned off explicitly, so no serial dialog is raised and no responders
            // are queued in this test.
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            // The shipping and average figures are stored, but only LatestPurchaseCost is
            // asserted.
            product.LatestShippingCost = 20m;
            product.LatestPurchaseCost = 90m;
            product.AverageShippingCost = 25m;
            product.AveragePurchaseCost = 100m;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //change app settings and send out a message saying so 
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = false;
            // The setting is first saved through ClientSecurity and then announced, in that order.
            // Both happen before the receive view model is built, so it is created after the
            // change is stored and broadcast.
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // The Cinch mediator delivers this message, with the bool payload true, to colleagues
            // registered for the "Admin.AppSettingsChangedMessage" key.
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            var receiveProductsVMsingleProduct = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            //Act
            receiveProductsVMsingleProduct.SaveCommand.Execute(true);

            // The product is read again by ProductID after the save, so the assertion checks the
            // stored cost rather than the local object set up above.
            var updatedProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            //Assert 
            Assert.AreEqual(90m, updatedProduct.LatestPurchaseCost);
        }


        /// <summary>
        /// Same setup as the previous test but with Products_UpdateLatestCost on. After a save-only
        /// receipt at 100, the test still expects 90. The posted test at the end of the file
        /// expects 100 under the same setting.
        /// </summary>
        [TestMethod]
        public void ReceiveProductSaveOnlyLatestCostUpdatedTrue_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            product.LatestShippingCost = 20m;
            product.LatestPurchaseCost = 90m;
            product.AverageShippingCost = 25m;
            product.AveragePurchaseCost = 100m;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //change app settings and send out a message saying so 
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            var receiveProductsVMsingleProduct = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            //Act
            receiveProductsVMsingleProduct.SaveCommand.Execute(true);

            // A value of 90 means the save-only path left the latest cost as it was, even with the
            // update setting on.
            var updatedProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            //Assert 
            Assert.AreEqual(90m, updatedProduct.LatestPurchaseCost);
        }

        /// <summary>
        /// Posts two receipts and expects Allocated to be unchanged between them, so posting a
        /// receipt must not change the allocated quantity.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedBalanceAllocatedUnchanged_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            // The second posted receipt goes to the same product and destination, so both balance
            // reads address the same row.
            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var balance2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            //Assert 
            Assert.AreEqual(balance.Allocated, balance2.Allocated);

        }


        /// <summary>
        /// Same two-post pattern, comparing BackOrder.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedBalanceBackOrderUnchanged_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var balance2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            //Assert 
            Assert.AreEqual(balance.BackOrder, balance2.BackOrder);
        }

        /// <summary>
        /// Posts a receipt and checks that the order number held by the view model matches the
        /// first posted transaction at the destination location. The lookup goes through
        /// TestBase.MainVM rather than a new base view model.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedOrderNumberSame_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            // Read after ProcessCommand, so a number assigned while saving or posting is included.
            var orderNumber = receiveProductsVM.CurrentTransaction.OrderNumber;

            var transactions = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(
                true, false, receiveProductsVM.SelectedToLocation.ProductLocationID, false);
            // The first posted transaction at that location is compared. With none found,
            // transaction is null and the assertion throws.
            var transaction = transactions.FirstOrDefault();

            //Assert 
            Assert.AreEqual(orderNumber, transaction.OrderNumber, "Order number changed");
        }

        /// <summary>
        /// Posts one receipt and checks that a balance row exists for the product at the
        /// transaction's destination.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedNullBalance_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);

            //we get the balance we are supposed to have created 
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            //Assert 
            Assert.IsNotNull(balance, "Product balance should have saved");
        }

        /// <summary>
        /// After a single posted receipt with the default quantity, the destination balance must
        /// show InStockQuantity 1.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedBalanceInStockQuantity_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var balance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference,
                receiveProductsVM.CurrentTransaction.LocationToID);

            //Assert 
            Assert.AreEqual(1, balance.InStockQuantity);

        }


        /// <summary>
        /// Posts two receipts and checks that the product-level InStockQuantity grows by one
        /// between them. For example, if the first read gives 1, the second must give 2.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductInfoInStockQuantity_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            // GetProductInfoByProductID takes only the product ID, so this is a total for the
            // product rather than a per-location balance.
            var productInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);

            receiveProductsVM = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            receiveProductsVM.ProcessCommand.Execute(true);
            var productInfo2 = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Assert 
            Assert.AreEqual(1 + productInfo.InStockQuantity, productInfo2.InStockQuantity);
        }


        /// <summary>
        /// Posts a receipt and checks that at least one stock row exists for the product at the
        /// destination location.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockNotNull_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            rpvm.ProcessCommand.Execute(true);
            // GetProductStockByLocationID returns stock rows for the whole destination location.
            // The Where clause keeps only rows for this product, and FirstOrDefault below takes
            // the first of them.
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            // If no row matches, productStock is null, which is what IsNotNull reports.
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.IsNotNull(productStock);

        }

        /// <summary>
        /// After one posted unit, the first stock row for the product must show a ReceivedQuantity
        /// of 1.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockReceivedQuantity_Valid()
        {


            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.AreEqual(1, productStock.ReceivedQuantity);


        }

        /// <summary>
        /// After one posted unit, the first stock row must show an AvailableQuantity of 1.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockAvailableQuantity_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.AreEqual(1, productStock.AvailableQuantity);

        }

        /// <summary>
        /// Receives 3 units at 100 and checks that the stock row's UnitCost is 100, the per-unit
        /// figure rather than the total.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockUnitCost_Valid()
        {

            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.AreEqual(100, productStock.UnitCost);
        }

        /// <summary>
        /// Receives 3 units at 100 and expects a TotalCost of 3 × 100 = 300 on the stock row.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockTotalCost_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();


            //Assert 
            Assert.AreEqual(300, productStock.TotalCost);


        }

        /// <summary>
        /// Checks UnitCost 100 for a 3-unit receipt with the same steps and values as the UnitCost
        /// test above.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockCostMultiQuantity_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.AreEqual(100, productStock.UnitCost);


        }

        /// <summary>
        /// Checks TotalCost 300 for 3 units at 100 with the same steps as the TotalCost test above.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockTotalCostMultiQuantity_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);
            rpvm.ProcessCommand.Execute(true);
            var productStocks = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false)
                .Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var productStock = productStocks.FirstOrDefault();

            //Assert 
            Assert.AreEqual(300, productStock.TotalCost);
        }

        /// <summary>
        /// Posts one unit of a serial-tracked product with serial TEST001, then looks the serial up
        /// by number and product. It expects a row to exist.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialNotNull_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);
            //we add 1 serial number 
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // The serial dialog responder enters a single serial to match the quantity of 1.
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;

            });
            rpvm.SerialNumberCommand.Execute(true);

            // Queued before ProcessCommand so the dialog opened while posting is answered with
            // CreateNew.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });

            // No try/catch here, so any exception from posting fails the test at this line.
            rpvm.ProcessCommand.Execute(true);
            var stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert 
            Assert.IsNotNull(stockSerial);
        }

        /// <summary>
        /// Same posting steps as above, then expects the stored serial's SerialStatus to be
        /// ProductSerialStatus.InStock.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialStatus_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;

            });
            rpvm.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });

            rpvm.ProcessCommand.Execute(true);
            // If TEST001 was not stored, stockSerial is null and the assertion line throws.
            var stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert 
            Assert.AreEqual(ProductSerialStatus.InStock, stockSerial.SerialStatus);
        }

        /// <summary>
        /// Same posting steps, then expects the stored serial to carry the line's unit cost of 100.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialUnitCost_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //Act
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });

            rpvm.ProcessCommand.Execute(true);
            var stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert 
            Assert.AreEqual(100, stockSerial.UnitCost);


        }

        /// <summary>
        /// Posted counterpart of the save-only case: a quantity of 1 with three serials is expected
        /// to be refused, leaving no stock-serial rows at the "from" location's ID.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialMultipleSerials_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);
            //we add 3 serial numbers 
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we try to add just one
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                // A ValidationException from posting is caught below, so the test ends on the
                // count assertion.
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check none saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(0, stockSerials.Count);

        }

        /// <summary>
        /// Posted counterpart with a quantity of 3 and three serials. All three rows are expected
        /// at the "from" location's ID.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialMultipleSerials_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);

            //we add 3 serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we save
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check 3 saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);

            //Assert 
            Assert.AreEqual(3, stockSerials.Count);
        }

        /// <summary>
        /// Same posted three-serial receipt as above. Instead of counting, it checks that each
        /// entered serial number appears among the stored rows.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedProductStockSerialMultipleSerialNumbersNames_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);

            //we add 3 serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we save
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            // The rows are read at the "from" location's ID, as in the counting tests.
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);
            var test001 = false;
            var test002 = false;
            var test003 = false;

            // Each flag is set when its serial is found. Extra rows or repeated numbers do not
            // affect the result, and if stockSerials is empty all flags stay false and the
            // assertion fails.
            foreach (var stockSerial in stockSerials)
            {
                if (stockSerial.SerialNumber == "TEST001") test001 = true;
                if (stockSerial.SerialNumber == "TEST002") test002 = true;
                if (stockSerial.SerialNumber == "TEST003") test003 = true;




            }

            //Assert 
            Assert.AreEqual(true, test001 && test002 && test003);
        }

        /// <summary>
        /// Posted counterpart with AllowMultipleQtySerialNum on: a quantity of 1 with three serials
        /// is still expected to be refused, leaving zero rows.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedSettingAllowMultipleQuantitiesPerSerialMultiSerial_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            //we add 3 serial numbers
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST002";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST003";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we save - should fail
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                // A refusal surfaces as a ValidationException, which is caught. The count of 0
                // below is the actual check.
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check none saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);
            Assert.AreEqual(0, stockSerials.Count);
        }

        /// <summary>
        /// Posted counterpart with AllowMultipleQtySerialNum on: 3 units under the single serial
        /// TEST001 are expected to post as one stock-serial row.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedSettingAllowMultipleQuantitiesPerSerialOneSerial_Valid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            var fromLocation = Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product.AllowMultipleQtySerialNum = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            // The quantity of 3 exceeds the one serial entered below, which this flag is expected
            // to allow.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 3, 100);

            //we add 1 serial number

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.SerialNumbersVM.ManualSerialNumber = "TEST001";
                rpvm.SerialNumbersVM.AddFromManualCommand.Execute(true);
                rpvm.SerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            rpvm.SerialNumberCommand.Execute(true);

            //we save - should succeed
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection = ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });
            try
            {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            //we check 1 saved
            var stockSerials = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(fromLocation.ProductLocationID, product.ProductID);
            Assert.AreEqual(1, stockSerials.Count);
        }

        /// <summary>
        /// Posted counterpart with Products_UpdateLatestCost off: receiving one unit at 100 is
        /// expected to leave LatestPurchaseCost at its stored 90.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedLatestCostUpdated_Invalid()
        {
            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            product.LatestShippingCost = 20m;
            product.LatestPurchaseCost = 90m;
            product.AverageShippingCost = 25m;
            product.AveragePurchaseCost = 100m;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //Act
            //change app settings and send out a message saying so 
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = false;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // The setting is broadcast before the receive view model is created on the next line,
            // in the same order as in the save-only tests.
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            var receiveProductsVMsingleProduct = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);
            receiveProductsVMsingleProduct.ProcessCommand.Execute(true);


            var updatedProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            //Assert 
            Assert.AreEqual(90m, updatedProduct.LatestPurchaseCost);
        }

        /// <summary>
        /// Posted counterpart with Products_UpdateLatestCost on. Posting one unit at 100 is
        /// expected to set LatestPurchaseCost from 90 to the received cost of 100. The save-only
        /// test with the same setting expects it to stay 90.
        /// </summary>
        [TestMethod]
        public void ReceiveProductPostedLatestCostUpdated_Valid()
        {

            //Arrange
            var locationFromDescription = "Auckland";
            var locationToDescription = "Christchurch";
            Helper_AddProductLocation(locationFromDescription);
            Helper_AddProductLocation(locationToDescription);
            var productCode = "FAN001";
            var product = Helper_AddProduct(productCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = false;
            product.LatestShippingCost = 20m;
            product.LatestPurchaseCost = 90m;
            product.AverageShippingCost = 25m;
            product.AveragePurchaseCost = 100m;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);

            //change app settings and send out a message saying so 
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            // A quantity of 1 at 100 makes 100 the cost the assertion expects to find as the
            // latest purchase cost.
            var receiveProductsVMsingleProduct = Helper_ReceiveProductSingleItem(productCode, locationFromDescription, 1, 100);

            //Act
            receiveProductsVMsingleProduct.ProcessCommand.Execute(true); //this should save and post 


            // Read back after posting. An expected 100 rather than 90 shows the setting took
            // effect through the posting path.
            var updatedProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);

            //Assert 
            Assert.AreEqual(100m, updatedProduct.LatestPurchaseCost);
        }
    }
}
