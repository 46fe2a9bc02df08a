/*
 * Exercises kitset products through the view models. Each test builds the same kitset with
 * CreateKitsetSuper400, then either reads it back through
 * MainVM.CurrentClientHelper.ClientProducts or runs receive and manual-sale view models against
 * it. The helper creates seventeen products. It makes CASE001 a kitset of MOBO1, PSU350 and LIQ1,
 * and then makes SUPER400 a kitset of CASE001, HD500 and two of RAM04G23, all by driving
 * AddEditProductViewModel commands. Dialogs raised by those commands are answered by lambdas
 * queued on testUIVservice.ShowDialogResultResponders before each command runs, so the order of
 * the queued lambdas must match the order of the commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinch;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.Tests.Products_Tests;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.CommonUtilities;
using Mellelix.CommonUtilities.Exceptions;


namespace Mellelix.Tests.Products_Tests
{
    [TestClass]
    public partial class ProductsKitsets_Tests : ProductTestBase
    {

        #region Setup Tests

        /// <summary>
        /// Checks the IsKitset flag on SUPER400 as read back by product code; the flag is set on
        /// vm1.CurrentProduct inside CreateKitsetSuper400 before its SaveCommand runs.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetProductIsKitset_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_Get_ProductLocation(locationA);
            Helper_Get_ProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct actual = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            Assert.AreEqual(true, actual.IsKitset);
        }

        /// <summary>
        /// Checks that the ProductKitsetType passed to Helper_AddProduct when SUPER400 was created
        /// is the type read back after the edit-and-save pass in CreateKitsetSuper400.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetProductKitsetType_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_Get_ProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct actual = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            Assert.AreEqual(ProductKitsetType.ComponentsIncrementallyThenKitsetAsSingle, actual.KitsetType);
        }

        /// <summary>
        /// The expected count of 3 matches the three AddCommand runs made while SUPER400 was the
        /// current product; CASE001's own three parts were added while CASE001 was current, under a
        /// separate save.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetProductComponentCount_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_Get_ProductLocation(locationA);
            Helper_Get_ProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct actual = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            var actualComponents = MainVM.CurrentClientHelper.ClientProducts.GetProductComponentsByProductID(false, actual.ProductID);


            Assert.AreEqual(3, actualComponents.Count);
        }


        /// <summary>
        /// Only RAM04G23 was given a quantity in its dialog responder, so this test checks that the
        /// value 2 is stored on the component link.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetProductComponentQuantity_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_Get_ProductLocation(locationA);
            Helper_Get_ProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct actual = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            var actualComponents = MainVM.CurrentClientHelper.ClientProducts.GetProductComponentsByProductID(false, actual.ProductID);

            decimal actualQuantity = 0;
            // Scans for RAM04G23; if it is missing, actualQuantity stays 0 and the assertion
            // fails, and if it appeared more than once the last match would win.
            foreach (var component in actualComponents)
            {
                if (component.ComponentObject.ProductCode == "RAM04G23")
                {
                    actualQuantity = component.Quantity;
                }
            }

            Assert.AreEqual(2M, actualQuantity);
        }


        /// <summary>
        /// Checks that each component's ComponentObject carries the same ProductID as the product
        /// found by its code.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetProductComponentProductIDs_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct actual = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            DOProduct actualRam4 = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode("RAM04G23");
            DOProduct actualHD500 = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode("HD500");
            DOProduct actualCase = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode("CASE001");

            var actualComponents = MainVM.CurrentClientHelper.ClientProducts.GetProductComponentsByProductID(false, actual.ProductID);

            // The flags make the test fail when a code is absent from the list, because the
            // assertions inside the loop only run for codes it finds.
            bool ramChecked = false;
            bool hdChecked = false;
            bool caseChecked = false;
            foreach (var component in actualComponents)
            {
                if (component.ComponentObject.ProductCode == "RAM04G23")
                {
                    Assert.AreEqual(actualRam4.ProductID, component.ComponentObject.ProductID);
                    ramChecked = true;
                }
                if (component.ComponentObject.ProductCode == "HD500")
                {
                    Assert.AreEqual(actualHD500.ProductID, component.ComponentObject.ProductID);
                    hdChecked = true;
                }
                if (component.ComponentObject.ProductCode == "CASE001")
                {
                    Assert.AreEqual(actualCase.ProductID, component.ComponentObject.ProductID);
                    caseChecked = true;
                }
            }

            Assert.AreEqual(true, ramChecked, "RAM not checked");
            Assert.AreEqual(true, hdChecked, "HD not checked");
            Assert.AreEqual(true, caseChecked, "Case not checked");
        }

        /// <summary>
        /// Receives one SUPER400 at a single location with ProcessCommand, then saves a manual sale
        /// of it and checks that the first line of the first saved transaction at that location has
        /// quantity 1.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetKitsetManualSaleSaveOnlySingleItemTransactionLineQuantity_Valid()
        {
            // Any exception in the block is turned into Assert.Fail carrying only its message, and
            // that includes the AssertFailedException a failed Assert throws.
            try
            {
                // Setup
                string locationA = "Auckland";

                // The returned location is kept because its ProductLocationID filters the saved
                // transactions queried below.
                DOProductLocation actualLocation = Helper_AddProductLocation(locationA);
                string createdProduct = CreateKitsetSuper400();

                // Receive products
                ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

                ((SimpleCommand<object, Object>) rpvm.ProcessCommand).Execute(true);

                var actualReceiveProductBalance =
                    MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(
                        rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference);

                // Sale
                ManualSaleProductsViewModel msvm = Helper_ManualSaleSingleItem(createdProduct, locationA);

                ((SimpleCommand<object, Object>) msvm.SaveCommand).Execute(true);


                // Transaction Line Quantity
                var transactions = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true,
                                                                                                        false,
                                                                                                      actualLocation.
                                                                                                          ProductLocationID,
                                                                                                      true);

                // Indexing with [0] throws if no saved transaction matched; the catch then reports
                // it as a failure with that message.
                var actualProductTransaction = transactions[0];

                var actualTransactionLines = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(actualProductTransaction.ProductTransactionID);


                var actualTransactionLine = actualTransactionLines[0];

                Assert.AreEqual(1.0, actualTransactionLine.Quantity);
            }
            catch (Exception ex)
            {
                Assert.Fail(ex.Message);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds the shared fixture and returns the kitset code SUPER400. Only the products held
        /// in variables are linked as components; the other codes are created and never linked.
        /// </summary>
        private string CreateKitsetSuper400()
        {
            var createdProductCaseBlack = Helper_AddProduct("CASE001", "Black Tower Case");
            Helper_AddProduct("CASE002", "Blue Tower Case");
            Helper_AddProduct("CASE003", "Red Tower Case");

            var createdProductRAM4 = Helper_AddProduct("RAM04G23", "4GB RAM DDR5");
            Helper_AddProduct("RAM08G23", "8GB RAM DDR5");
            Helper_AddProduct("RAM16G23", "16GB RAM DDR5");

            var createdProductHD500 = Helper_AddProduct("HD500", "500GB Western Digital Hard Drive");
            Helper_AddProduct("HD1000", "1TB Western Digital Hard Drive");
            Helper_AddProduct("HD2000", "2TB Western Digital Hard Drive");

            var createdProductPSU350 = Helper_AddProduct("PSU350", "Power Supply 350W");
            Helper_AddProduct("PSU400", "Power Supply 400W");
            Helper_AddProduct("PSU500", "Power Supply 500W");

            var createdProductLIQ1 = Helper_AddProduct("LIQ1", "Liquid Cooling System 1000");
            Helper_AddProduct("LIQ2", "Liquid Cooling System 2000");

            var createdProductMOBO1 = Helper_AddProduct("MOBO1", "ASUS 46X Motherboard");
            Helper_AddProduct("MOBO2", "ASUS 83Y Motherboard");
            
            var kitCode = "SUPER400";
            // SUPER400 is the only product created with an explicit ProductKitsetType; this is the
            // value KitsetProductKitsetType_Valid expects.
            var createdProductKitset1 = Helper_AddProduct(kitCode, "Super Windows PC Computer 400", ProductKitsetType.ComponentsIncrementallyThenKitsetAsSingle);


            // Create Kitset Product ADD Components
            Mediator.Instance.NotifyColleagues("Products.EditProductMessage", "CASE001");

            // Workspaces[1] is read as the edit view model after the message for CASE001. The cast
            // uses as, so a workspace of another type gives null and the assignment on the next
            // line throws.
            AddEditProductViewModel vm1 = MainVM.Workspaces[1] as AddEditProductViewModel;

            // CurrentProduct is replaced with the DOProduct returned by Helper_AddProduct for
            // CASE001, so the edits below apply to that object.
            vm1.CurrentProduct = createdProductCaseBlack;

            vm1.CurrentProduct.IsKitset = true;
            // The kitset flag and the Kitsets tab are set on the current product before
            // ProductKitsetsVM is used to add components.
            vm1.ProductSettingTab = AddEditProductViewModel.ProductSettingTabs.Kitsets;


            //MOBO
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductMOBO1;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);

            //PSU
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductPSU350;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);

            //LIQ
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductLIQ1;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);

            // Saves CASE001 with its three parts, MOBO1, PSU350 and LIQ1, before vm1 is reused for
            // SUPER400.
            vm1.SaveCommand.Execute(true);




            // Create main Product 
            vm1.CurrentProduct = createdProductKitset1;
            vm1.CurrentProduct.IsKitset = true;
            vm1.ProductSettingTab = AddEditProductViewModel.ProductSettingTabs.Kitsets;


            //Case
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductCaseBlack;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);


            //HD
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductHD500;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);


            //RAM
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // SelectedComponent is set first, then Quantity on CurrentProductComponent, then
                // OKCommand runs. This is the only component given a quantity, and the 2 set here
                // is what KitsetProductComponentQuantity_Valid checks.
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.SelectedComponent = createdProductRAM4;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.CurrentProductComponent.Quantity = 2;
                vm1.ProductKitsetsVM.AddEditKitsetItemVM.OKCommand.Execute(true);
                return true;
            });
            vm1.ProductKitsetsVM.AddCommand.Execute(true);

            // This second save stores SUPER400 with its three direct components: CASE001, HD500,
            // and RAM04G23 at quantity 2.
            vm1.SaveCommand.Execute(true);



            return kitCode;
        }


        #endregion

        #region Receive Products

        /// <summary>
        /// Saves a receipt without processing it, then reads the saved transactions for the
        /// receiving location and compares their order number with the one left on the view model
        /// after the save.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyOrderNumberSame_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct createdProductAsKit =
                MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);

            string actualOrderNumber = rpvm.CurrentTransaction.OrderNumber;

            var vm = new InfViewModelBase();
            // Saved transactions are read here through the CurrentClientHelper of a new
            // InfViewModelBase instead of MainVM's.
            var actualTransactions = vm.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, rpvm.SelectedToLocation.ProductLocationID, false);

            // FirstOrDefault gives null when nothing was saved, and reading OrderNumber below then
            // throws, which fails the test.
            var actualProductTransaction = actualTransactions.FirstOrDefault();

            Assert.AreEqual(actualOrderNumber, actualProductTransaction.OrderNumber, "Order number changed");
        }

        /// <summary>
        /// Saves two receipts of the kitset at the same location and checks that InStockQuantity
        /// after the second save equals its value after the first.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyBalanceInStockQuantityUnchanged_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

             MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);


            
            // Balances are looked up by the first line's ProductIDReference and the transaction's
            // LocationToID. The before value is taken after the first save, so the comparison
            // covers only the second saved receipt.
            var actualProductBalanceBefore = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);


            // Receive again
            rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);


            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);

            var actualProductBalanceAfter = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);


            Assert.AreEqual(actualProductBalanceBefore.InStockQuantity, actualProductBalanceAfter.InStockQuantity);
        }

        /// <summary>
        /// Same two-save pattern as the in-stock test, here comparing the Allocated figure of the
        /// balance.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyBalanceAllocatedUnchanged_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

             MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);

           
            DOProductBalance actualProductBalanceBefore = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);


            // Receive again
            rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);

            DOProductBalance actualProductBalanceAfter = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);

            Assert.AreEqual(actualProductBalanceBefore.Allocated, actualProductBalanceAfter.Allocated);
        }

        /// <summary>
        /// Same two-save pattern, here comparing the BackOrder figure of the balance.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyBalanceBackOrderUnchanged_Valid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

             MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);


            var actualProductBalanceBefore = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);



            // Receive again
            rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA);

            ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);


            var actualProductBalanceAfter = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(rpvm.CurrentTransaction.TransactionLines[0].ProductIDReference, rpvm.CurrentTransaction.LocationToID);

            Assert.AreEqual(actualProductBalanceBefore.BackOrder, actualProductBalanceAfter.BackOrder);
        }

        /// <summary>
        /// Turns on purchased and sold serial tracking for SUPER400, enters three manual serials
        /// for a receipt, and checks that afterwards no stock serial rows exist for the product at
        /// the origin location.
        /// </summary>
        [TestMethod]
        [TestCategory("ProductsKitsets")]
        public void KitsetReceiveSaveOnlyProductStockSerialMultipleSerials_Invalid()
        {
            // Setup
            string locationA = "Auckland";
            string locationB = "Christchurch";

            DOProductLocation originLocation = Helper_AddProductLocation(locationA);
            Helper_AddProductLocation(locationB);

            string createdProduct = CreateKitsetSuper400();

            DOProduct product = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(createdProduct);

            product.TrackPurchasedSerialNumbers = true;
            product.TrackSoldSerialNumbers = true;

            // The product returned by SaveProduct replaces the local one, and its ProductID is
            // used in the final query.
            product =
                MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);


            ReceiveProductsViewModel rpvm = Helper_ReceiveProductSingleItem(createdProduct, locationA, 1, 100);

            // Answers the serial number dialog raised by SerialNumberCommand. It adds three
            // serials one at a time, setting ManualSerialNumber and running AddFromManualCommand
            // for each, and then closes with OKCommand.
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

            //Yes Create New 
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                rpvm.ManageLocationTransactionsVM.ButtonSelection =
                    ManageReceiveProductsTransactionsViewModel.TransactionOption.CreateNew;
                return true;
            });

            // A ValidationException from the save is caught and only prints an empty line, so the
            // test passes or fails on the serial count alone, whether or not the save throws.
            try
            {
                ((SimpleCommand<object, Object>) rpvm.SaveCommand).Execute(true);
            }
            catch (ValidationException)
            {
                Console.WriteLine("");
            }

            List<DOProductStockSerial> actualPSSerial =
                MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialByLocationAndProductID(
                    originLocation.ProductLocationID, product.ProductID);

            // Zero rows means none of TEST001, TEST002 or TEST003 was stored as stock serial for
            // this product at the origin location.
            Assert.AreEqual(0, actualPSSerial.Count);
        }

        #endregion
    }


}
