/*
 * Tests stock transfers between two product locations through the transfer view model. Each test
 * creates two locations and a product, receives 5 units at the from-location, runs a transfer, and
 * then reads back this product's balances from the client product helper. Balances are matched to
 * each location by ProductLocationID, and each test asserts a single field: in-stock quantity,
 * product ID or allocated count. Most tests build the transfer with a helper. The last test drives
 * location selection, dialogs and code lookup by hand, so the order of property sets and queued
 * dialog responses matters there.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;

namespace Mellelix.Tests.Products_Tests
{
    [TestClass]
    public class ProductsTransfers_Tests : ProductTestBase
    {
        /// <summary>
        /// Receiving 5 at Auckland and transferring with the helper's default arguments is expected
        /// to leave 4 there, so the expected value assumes the default transfer moves a single
        /// unit.
        /// </summary>
        [TestMethod]
        public void TransferProductBalanceFromInStockQuantity_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            // Locations are created first. The receive and transfer helpers are given only the
            // description strings, so these names must match the ones passed below.
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            // Receives 5 units at the from-location. The 100 passed alongside the quantity plays
            // no part in any assertion here.
            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            // Processing the receive before building the transfer puts the 5 units on the
            // from-location balance that the transfer then draws from.
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            // TransferCommand completes the transfer. The allocated tests below contrast this with
            // SaveCommand.
            transfer.TransferCommand.Execute(true);

            // Balances come back per location for this product, and the two lookups below pick
            // them out by ProductLocationID.
            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            // 5 received minus 1 transferred gives 4.
            Assert.AreEqual(4, fromProductBalance.InStockQuantity);
        }

        /// <summary>
        /// The to-location starts with no stock, so after a one-unit transfer its in-stock quantity
        /// is expected to be 1.
        /// </summary>
        [TestMethod]
        public void TransferProductBalanceToInStockQuantity_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            Assert.AreEqual(1, toProductBalance.InStockQuantity);
        }

        /// <summary>
        /// Checks that the from-location balance row belongs to the transferred product, not just
        /// that some row exists.
        /// </summary>
        [TestMethod]
        public void TransferProductBalanceFromProductID_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            Assert.AreEqual(productToTransfer.ProductID, fromProductBalance.ProductID);
        }

        /// <summary>
        /// Checks that the balance row at the to-location carries the transferred product's ID.
        /// </summary>
        [TestMethod]
        public void TransferProductBalanceToProductID_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            Assert.AreEqual(productToTransfer.ProductID, toProductBalance.ProductID);
        }

        /// <summary>
        /// Same setup as the other tests, but it runs SaveCommand instead of TransferCommand. The
        /// expected Allocated of 1 means a saved, uncompleted transfer is expected to hold the unit
        /// as allocated at the from-location.
        /// </summary>
        [TestMethod]
        public void TransferSaveOnlyProductBalanceFromAllocated_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            // SaveCommand here is the only difference from the neighbouring allocated test, which
            // runs TransferCommand.
            transfer.SaveCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            // One unit saved for transfer is expected as Allocated 1 on the from-location.
            Assert.AreEqual(1, fromProductBalance.Allocated);
        }

        /// <summary>
        /// Counterpart of the saved-only test: after TransferCommand, the from-location is expected
        /// to hold no allocated units.
        /// </summary>
        [TestMethod]
        public void TransferProductBalanceFromAllocated_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            // The completed transfer is expected to leave Allocated at 0, not 1 as in the
            // save-only case.
            Assert.AreEqual(0, fromProductBalance.Allocated);
        }

        [TestMethod]
        public void TransferProductBalanceFromMultiInStockQuantity_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to, 3, 100);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            // 5 received minus 3 transferred gives 2.
            Assert.AreEqual(2, fromProductBalance.InStockQuantity);
        }

        [TestMethod]
        public void TransferProductBalanceToMultiInStockQuantity_Valid()
        {
            string location_from = "Auckland";
            string location_to = "Christchurch";
            DOProductLocation locationFrom = Helper_AddProductLocation(location_from);
            DOProductLocation locationTo = Helper_AddProductLocation(location_to);

            string barcode = "FAN001";
            DOProduct productToTransfer = Helper_AddProduct(barcode, "USB novelty fan");

            ReceiveProductsViewModel processReceive =
                Helper_ReceiveProductSingleItem(barcode, location_from, 5, 100);
            processReceive.ProcessCommand.Execute(true);

            TransferProductsViewModel transfer =
                Helper_TransferProductSingleItem(barcode, location_from, location_to, 3, 100);
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            Assert.IsNotNull(productBalances, "Product balance not saved");
            DOProductBalance fromProductBalance = 
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationFrom.ProductLocationID);
            DOProductBalance toProductBalance =
                productBalances.FirstOrDefault(x => x.ProductLocationID == locationTo.ProductLocationID);
            // The empty to-location is expected to gain exactly the 3 moved units.
            Assert.AreEqual(3, toProductBalance.InStockQuantity);
        }

        [TestMethod]
        public void TransferToLocationChosenFirst_Valid()
        {
            // Christchurch is added before Auckland, the reverse of the other tests. The
            // selections below go by Description, not by position in the list.
            DOProductLocation locationTo = Helper_AddProductLocation("Christchurch");
            Helper_AddProductLocation("Auckland");
            DOProduct productToTransfer = Helper_AddProduct("FAN001", "USB novelty fan");
            Helper_ReceiveProductSingleItem("FAN001", "Auckland", 5, 100).ProcessCommand.Execute(true);

            // Built directly rather than through the helper, so each UI step can be ordered by
            // hand.
            TransferProductsViewModel transfer = new TransferProductsViewModel() { IsUnitTest = true };
            // Locations must be filled before the selections below, because they are taken from
            // this collection with Single, which throws if a description is missing or appears
            // more than once.
            transfer.Locations = new System.Collections.ObjectModel.ObservableCollection<DOProductLocation>(transfer.CurrentClientHelper.ClientProducts.GetProductLocations(false));
            // Responders are enqueued in the order the dialogs are expected to appear. This first
            // one answers the transaction dialog by choosing AddNew.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                transfer.ManageLocationTransactionsVM.ButtonSelection = ManageTransferProductsTransactionsViewModel.TransactionOption.AddNew;
                return true;
            });
            // The to-location is chosen before the from-location starts the transaction.
            transfer.SelectedToLocation = transfer.Locations.Single(x => x.Description == "Christchurch");
            // Setting the from-location second is the scenario under test. It is expected to raise
            // the dialog answered by the first queued responder.
            transfer.SelectedFromLocation = transfer.Locations.Single(x => x.Description == "Auckland");
            // The product code goes onto the current transaction line, which the test expects to
            // exist once the from-location has started the transaction.
            transfer.SelectedTransactionLine.ProductCode = "FAN001";
            // Enqueued second so that it answers the product lookup shown by CodeCommand,
            // verifying FAN001 inside that lookup.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                transfer.ProductLookupVM.EntityLookup.VerifyEntityCode("FAN001");
                return true;
            });
            transfer.CodeCommand.Execute(true);
            // Transfers with the line's default quantity, after the code has been verified.
            transfer.TransferCommand.Execute(true);

            var productBalances = MainVM.CurrentClientHelper.ClientProducts.GetProductBalances(productToTransfer);
            // Single requires exactly one balance row for Christchurch. The default transfer is
            // expected to have put 1 unit there.
            Assert.AreEqual(1, productBalances.Single(x => x.ProductLocationID == locationTo.ProductLocationID).InStockQuantity);
        }
    }
}
