/*
 * Exercises posting received stock for a kitset product and checks what the receive leaves in the
 * product stock records and serial records. Each test registers two product locations, creates a
 * kitset with CreateKitsetSuper400, prepares a receive view model for one line at the first
 * location through Helper_ReceiveProductSingleItem, and runs its ProcessCommand. Quantity and cost
 * tests then read the stock rows at the transaction's destination location, filtered to the
 * received product. Serial tests first switch on serial tracking and save the product. They then
 * queue scripted dialog answers on testUIVservice ahead of the commands that open those dialogs,
 * so the queue order must match the order in which the dialogs appear.
 */
using System;
using System.Linq;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Customers;
using Mellelix.DataObjects.Products;
using Mellelix.ViewModels;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Security;
using Mellelix.Tests.Bases;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : ProductTestBase
    {
        #region Receive Test

        /// <summary>
        /// Receiving through the short helper overload, which passes no quantity or cost, must
        /// leave one unit available at the receiving location.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockAvailableQuantity_Valid() {
            // Location names passed to Helper_AddProductLocation; the first is where stock is
            // received and the only one read back later.
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            // CreateKitsetSuper400 returns a product code, not an entity, so the product is
            // fetched by that code wherever a test needs it.
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            // Stock is read only after ProcessCommand has run on the view model returned here.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation);
            // ProcessCommand posts the receive transaction; true is passed as the command
            // parameter.
            rpvm.ProcessCommand.Execute(true);

            // test the receiver kitset
            var productBinList = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false);
            // The location's stock list can hold rows for other products, so it is narrowed to the
            // product on the first transaction line. ProductIDReference comes from the view
            // model's own transaction, which ties the check to the product actually received.
            productBinList = productBinList.Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            // FirstOrDefault yields null if no row matched; reading AvailableQuantity then throws
            // a NullReferenceException, and the test fails with an error instead of an assertion
            // message.
            var actual = productBinList.FirstOrDefault();
            // The test expects the two-argument helper call to receive a single unit.
            Assert.AreEqual(1, actual.AvailableQuantity);
        }

        /// <summary>
        /// Receiving three units at 100 each must keep the per-unit cost on the stock row at 100.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockUnitCost_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            // The asserts in these tests read the third and fourth arguments as quantity and unit
            // cost: unit cost 100 and total cost 300 match 3 units at 100 each.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            // The stock row is read only after this call, so the values checked are the ones
            // written by posting.
            rpvm.ProcessCommand.Execute(true);

            // test the receiver kitset
            var productBinList = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false);
            productBinList = productBinList.Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var actual = productBinList.FirstOrDefault();
            // UnitCost is compared with the cost passed into the helper, not with a figure derived
            // from the total.
            Assert.AreEqual(100, actual.UnitCost);
        }

        /// <summary>
        /// Same receive of three units at 100; the stock row's total cost must be their product.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockTotalCost_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            rpvm.ProcessCommand.Execute(true);

            // test the receiver kitset
            var productBinList = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false);
            productBinList = productBinList.Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var actual = productBinList.FirstOrDefault();
            // Worked: 3 units × 100 = 300; a value of 100 here would mean the total was stored per
            // unit rather than per line.
            Assert.AreEqual(300, actual.TotalCost);
        }

        /// <summary>
        /// Repeats the three-unit receive and checks the unit cost, so a multi-unit line must not
        /// change the per-unit figure.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockCostMultiQuantity_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            rpvm.ProcessCommand.Execute(true);

            // test the receiver kitset
            var productBinList = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false);
            productBinList = productBinList.Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var actual = productBinList.FirstOrDefault();
            // With a quantity of 3 the unit cost must still be 100, not the 300 total.
            Assert.AreEqual(100, actual.UnitCost);
        }

        /// <summary>
        /// Multi-unit total: the same setup as the total-cost test, expecting 300.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockTotalCostMultiQuantity_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            rpvm.ProcessCommand.Execute(true);

            // test the receiver kitset
            var productBinList = MainVM.CurrentClientHelper.ClientProducts.GetProductStockByLocationID(rpvm.CurrentTransaction.LocationToID, false);
            productBinList = productBinList.Where(x => x.ProductID == rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference).ToList();
            var actual = productBinList.FirstOrDefault();
            // 3 × 100 = 300, as in the earlier total-cost check.
            Assert.AreEqual(300, actual.TotalCost);
        }
        #endregion

        #region Serial Number Based Tests

        /// <summary>
        /// A serial-tracked kitset received as one unit with one manually entered serial must leave
        /// a serial record that can be found by serial number and product.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockSerialNotNull_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            // Both tracking flags are set and saved before the receive view model is built from
            // the product code.
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            // The product returned by SaveProduct replaces the local one, and its ProductID is
            // what the serial lookup below uses.
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // One unit at 100, so exactly one serial number fits the line.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 1, 100);
            // The answer for the serial dialog is queued before SerialNumberCommand runs, because
            // that command opens the dialog through testUIVservice and the queued function acts in
            // place of a user. Its true return value becomes the dialog result.
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           // ManualSerialNumber must be set before
                                                                           // AddFromManualCommand runs, because that command
                                                                           // adds the value currently typed to the dialog's
                                                                           // serial list.
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           // OKCommand confirms the entered serials, so it runs
                                                                           // last, after every serial has been added.
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           // true becomes the result of the serial dialog.
                                                                           return true;
                                                                       });
            // Opens the serial dialog, which takes the first queued answer.
            rpvm.SerialNumberCommand.Execute(true);
            // A second answer is queued for the dialog raised while processing. It must be queued
            // before ProcessCommand runs and after the serial answer, so that answers are taken in
            // the order the dialogs appear.
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           // KeepExistingTransaction is the option chosen on
                                                                           // the manage-transactions dialog for this receive.
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           // true becomes the result of the manage-transactions
                                                                           // dialog.
                                                                           return true;
                                                                       });
            // Posting happens here; the serial record is expected to exist only after this call.
            rpvm.ProcessCommand.Execute(true);
            // Looks up the serial by its text together with the saved product's ID, so a serial
            // with the same text on another product does not count.
            var serial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // Only existence is checked; status and cost have their own tests.
            Assert.IsNotNull(serial);
        }

        /// <summary>
        /// Same single-serial receive; the stored serial must be marked InStock after posting.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockSerialStatus_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 1, 100);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           return true;
                                                                       });
            rpvm.SerialNumberCommand.Execute(true);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           return true;
                                                                       });
            rpvm.ProcessCommand.Execute(true);
            var serial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // If the lookup returns null, reading SerialStatus throws before the comparison and
            // the test fails as an error.
            Assert.AreEqual(ProductSerialStatus.InStock, serial.SerialStatus);
        }

        /// <summary>
        /// Same single-serial receive at cost 100; the serial record must carry the unit cost of
        /// the line.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockSerialUnitCost_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 1, 100);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           return true;
                                                                       });
            rpvm.SerialNumberCommand.Execute(true);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           return true;
                                                                       });
            rpvm.ProcessCommand.Execute(true);
            var serial = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // The cost on the serial must equal the 100 passed to the helper for the single unit
            // received.
            Assert.AreEqual(100, serial.UnitCost);
        }

        /// <summary>
        /// Three serials are entered for a line of only one unit; after processing, no serial may
        /// be stored at the location.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockSerialMultipleSerials_Invalid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            // The returned location is kept because the serial check at the end queries by its
            // ProductLocationID.
            var pl = Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A quantity of 1 against the three serials added below is the mismatch under test.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 1, 100);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           // The same ManualSerialNumber property is reused for
                                                                           // every serial, so each add must run before the next
                                                                           // value is assigned.
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST002";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST003";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           // OKCommand is reached with three serials in the
                                                                           // list against a one-unit line.
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           return true;
                                                                       });
            rpvm.SerialNumberCommand.Execute(true);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           return true;
                                                                       });
            // A ValidationException from processing is caught so the test can go on to check what
            // was stored. The test does not require the exception to be thrown, only that no
            // serials were saved.
            try {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException) {
                // The catch body writes an empty line and does nothing else.
                Console.WriteLine("");
            }
            // Reads every serial for this product at the receiving location.
            var serials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(pl.ProductLocationID, product.ProductID);
            // Zero means the rejected receive stored none of the three serials.
            Assert.AreEqual(0, serials.Count);
        }

        /// <summary>
        /// Three serials for a line of three units must all be stored at the location.
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetReceivePostedProductStockSerialMultipleSerials_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            var pl = Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A quantity of 3 matches the three serials entered in the dialog answer.
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST002";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST003";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           return true;
                                                                       });
            rpvm.SerialNumberCommand.Execute(true);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           return true;
                                                                       });
            // Same guarded processing; if it fails, the count check below still runs and fails on
            // any count other than 3.
            try {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException) {
                Console.WriteLine("");
            }
            var serials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(pl.ProductLocationID, product.ProductID);
            // A count of 3 means each entered serial was saved, with no extra records for this
            // product at the location.
            Assert.AreEqual(3, serials.Count);
        }

        /// <summary>
        /// Same receive of three units with three serials; every entered serial number must be
        /// present among the stored records.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceivePostedProductStockSerialMultipleSerialNumbersNames_Valid() {
            var testProductLocation = "Auckland";
            var testProductLocation2 = "Christchurch";
            var pl = Helper_AddProductLocation(testProductLocation);
            Helper_AddProductLocation(testProductLocation2);
            var productCode = CreateKitsetSuper400();
            var product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);
            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;
            product = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var rpvm = Helper_ReceiveProductSingleItem(productCode, testProductLocation, 3, 100);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST001";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST002";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.ManualSerialNumber =
                                                                              "TEST003";
                                                                           rpvm.SerialNumbersVM.AddFromManualCommand.
                                                                              Execute(
                                                                                 true);
                                                                           rpvm.SerialNumbersVM.OKCommand.Execute(
                                                                              true);
                                                                           return true;
                                                                       });
            rpvm.SerialNumberCommand.Execute(true);
            this.testUIVservice.ShowDialogResultResponders.Enqueue(() =>
                                                                       {
                                                                           rpvm.ManageLocationTransactionsVM.
                                                                              ButtonSelection =
                                                                              ManageReceiveProductsTransactionsViewModel
                                                                              .TransactionOption.
                                                                              KeepExistingTransaction;
                                                                           return true;
                                                                       });
            try {
                rpvm.ProcessCommand.Execute(true);
            }
            catch (ValidationException) {
                Console.WriteLine("");
            }
            var serials = MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(pl.ProductLocationID, product.ProductID);
            // One flag per expected serial number, each set when a stored record carries that
            // number.
            var t1 = false;
            var t2 = false;
            var t3 = false;
            // The order of the stored serials does not matter, because each record is checked
            // against all three numbers. An empty list leaves every flag false.
            foreach (var serial in serials) {
                if (serial.SerialNumber == "TEST001") {
                    t1 = true;
                }
                if (serial.SerialNumber == "TEST002") {
                    t2 = true;
                }
                if (serial.SerialNumber == "TEST003") {
                    t3 = true;
                }
            }
            // Passes only if all three numbers were found; the count is not checked here, so extra
            // records would not fail this test.
            Assert.AreEqual(true, t1 && t2 && t3);
        }
        #endregion
    }
}
