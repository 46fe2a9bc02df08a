/*
 * These MSTest cases exercise manual sales of a kitset created by CreateKitsetSuper400, each
 * against fresh Auckland and Christchurch product locations. Every test receives stock of the
 * kitset at Auckland through a ReceiveProductsViewModel, then builds a ManualSaleProductsViewModel
 * with Helper_ManualSaleSingleItem and commits it through either SaveCommand or ProcessCommand.
 * The result is read back through ClientProducts: saved or posted transactions with their lines
 * for cost, quantity and total checks, or the product balance for the Allocated count. The costing
 * tests must change and broadcast the application costing type before the receipt and the sale
 * run.
 */
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.DataObjects;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Common;
using Cinch;
using Mellelix.ViewModels;
using Mellelix.DataObjects.Admin;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Products;



namespace Mellelix.Tests.Products_Tests
{
    public partial class ProductsKitsets_Tests : Tests.Bases.ProductTestBase
    {
       

        /// <summary>
        /// Checks that under Average costing a saved, unprocessed single-unit sale records a line
        /// Cost built from the product's stored average costs.
        /// </summary>
        [TestCategory("ProductsKitsets"), TestMethod()]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineUnitCostAverage_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            // The Auckland location supplies the ProductLocationID that later filters the
            // transaction query; all receipts and sales here use site1.
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            // The returned code is the only handle on the new kitset; the product, receipts and
            // sales are all looked up by it.
            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            // The setting is changed in memory, persisted through SaveApplicationSettings, and
            // then broadcast, in that order, so that anything reading the setting sees the new
            // costing type before the receipt and sale run.
            MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Average;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            // Mediator message that tells subscribed colleagues the application settings changed;
            // without it, objects listening for this message are not told of the new costing type.
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            // Distinct latest and average values let the Average and Latest tests tell which pair
            // fed the line cost.
            prod.LatestShippingCost = 20;
            prod.LatestPurchaseCost = 90;
            prod.AverageShippingCost = 25;
            prod.AveragePurchaseCost = 100;
            // SaveProduct's return value replaces prod so later code holds the persisted product,
            // not the edited local copy.
            prod = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(prod);

            // The receipt is built and then run through ProcessCommand, so stock exists at site1
            // before the sale is created.
            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 75);
            receiveKitset.ProcessCommand.Execute(true);
            // Looks up the kitset through the ProductIDReference on the receipt's first
            // transaction line.
            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 100);
            // SaveCommand, not ProcessCommand, so the sale is expected among the saved
            // transactions rather than the posted ones.
            locVm5.SaveCommand.Execute(true);

            // Queries saved transactions for Auckland; the first returned transaction is taken as
            // the sale and its first line as the kitset line.
            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5[0];

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID);
            DOProductTransactionLine line5 = lines5[0];


            // Expected 125 is AveragePurchaseCost 100 plus AverageShippingCost 25 as set above,
            // not the 75 passed to the receipt.
            Assert.AreEqual(125, line5.Cost);
        }

        /// <summary>
        /// Same flow as the Average test but with Latest costing, so a different expected line
        /// Cost.
        /// </summary>
        [TestCategory("ProductsKitsets"), TestMethod()]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineUnitCostLatest_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            // Switching to Latest is persisted and broadcast just as in the Average test before
            // any stock moves.
            MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Latest;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            prod.LatestShippingCost = 20;
            prod.LatestPurchaseCost = 90;
            prod.AverageShippingCost = 25;
            prod.AveragePurchaseCost = 100;
            prod = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(prod);

            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 75);
            receiveKitset.ProcessCommand.Execute(true);
            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 100);
            locVm5.SaveCommand.Execute(true);

            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5[0];

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID);
            DOProductTransactionLine line5 = lines5[0];



            // Expected 95 is the 75 passed to the receipt plus LatestShippingCost 20; the preset
            // LatestPurchaseCost 90 does not appear in it.
            Assert.AreEqual(95, line5.Cost);
        }

        /// <summary>
        /// Average costing after three separate receipts, with the sale committed through
        /// ProcessCommand rather than SaveCommand.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlyMultiQuantityTransactionLineCostAverage_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);



            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Average;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            prod.LatestShippingCost = 20;
            prod.LatestPurchaseCost = 90;
            prod.AverageShippingCost = 25;
            prod.AveragePurchaseCost = 100;
            prod = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(prod);

            // Three processed receipts passing 100, 110 and 150; each call replaces receiveKitset,
            // so only the last receipt's line is used for the kitset lookup.
            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 100);
            receiveKitset.ProcessCommand.Execute(true);
            receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 110);
            receiveKitset.ProcessCommand.Execute(true);
            receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 150);
            receiveKitset.ProcessCommand.Execute(true);
            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 200);
            // ProcessCommand is used here, so the query below must read posted transactions; the
            // saved-transaction query used elsewhere is not what this test checks.
            locVm5.ProcessCommand.Execute(true);

            // Posted transactions for Auckland; the first returned transaction is taken as the
            // sale.
            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5[0];

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID);
            DOProductTransactionLine line5 = lines5[0];



            // Still 125, the preset average purchase 100 plus average shipping 25, even though the
            // receipts passed 100, 110 and 150.
            Assert.AreEqual(125, line5.Cost);
        }

        /// <summary>
        /// Latest costing with one receipt passing quantity 3, with the sale processed rather than
        /// only saved.
        /// </summary>
        [TestCategory("ProductsKitsets"), TestMethod()]
        public void KitsetManualSaleSaveOnlyMultiQuantityTransactionLineCostLatest_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);

            MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Latest;
            MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>("Admin.AppSettingsChangedMessage", true);

            prod.LatestShippingCost = 20;
            prod.LatestPurchaseCost = 90;
            prod.AverageShippingCost = 25;
            prod.AveragePurchaseCost = 100;
            prod = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(prod);

            // A single receipt with arguments 3 and 75; the 75 feeds the expected cost below.
            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 3, 75);
            receiveKitset.ProcessCommand.Execute(true);

            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 100);
            locVm5.ProcessCommand.Execute(true);

            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5[0];

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID);
            DOProductTransactionLine line5 = lines5[0];



            // 95 is again the receipt's 75 plus LatestShippingCost 20.
            Assert.AreEqual(95, line5.Cost);

        }

        

        /// <summary>
        /// No costing settings are touched; only the saved line's Quantity is checked after selling
        /// 5 of the 10 received.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlyMultiQuantity_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 10, 100);
            receiveKitset.ProcessCommand.Execute(true);
            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            // Sells 5 of the 10 received at site1, with 237.18 passed as the sale price argument.
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 5, 237.18);
            locVm5.SaveCommand.Execute(true);

            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, prodLocation1.ProductLocationID, true);
            // FirstOrDefault returns null on an empty result, so the next line then throws
            // NullReferenceException and the test fails instead of asserting.
            DOProductTransaction trans5 = savedTrans5.FirstOrDefault();

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID); ;
            DOProductTransactionLine line5 = lines5.FirstOrDefault();


            // The saved line should keep the quantity 5 passed to Helper_ManualSaleSingleItem.
            Assert.AreEqual(5, line5.Quantity);



        }

        /// <summary>
        /// Same stock and sale as the quantity test, checking the line total instead.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlyMultiQuantityTransactionLineTotal_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);


            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 10, 100);
            receiveKitset.ProcessCommand.Execute(true);

            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 5, 237.18);
            locVm5.SaveCommand.Execute(true);

            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5.FirstOrDefault();

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID); ;
            DOProductTransactionLine line5 = lines5.FirstOrDefault();

            // 5 units at 237.18 give 5 × 237.18 = 1185.90; the double literal is compared exactly
            // with TransactionLineTotal.
            Assert.AreEqual(1185.90, line5.TransactionLineTotal);

        }

        /// <summary>
        /// Single-unit sale passing 100 after a receipt passing 75; only the line total is checked.
        /// </summary>
        [TestCategory("ProductsKitsets"), TestMethod()]
        public void KitsetManualSaleSaveOnlySingleItemTransactionLineTotal_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prod = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 1, 75);
            receiveKitset.ProcessCommand.Execute(true);
            var kitset = MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveKitset.CurrentTransaction.TransactionLines[0].ProductIDReference);
            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 100);
            locVm5.SaveCommand.Execute(true);

            var savedTrans5 = MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, prodLocation1.ProductLocationID, true);
            DOProductTransaction trans5 = savedTrans5[0];

            var lines5 = MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(trans5.ProductTransactionID);
            DOProductTransactionLine line5 = lines5[0];



            // 1 unit at 100 gives a line total of 100, independent of the 75 passed to the
            // receipt.
            Assert.AreEqual(100, line5.TransactionLineTotal);
        }

        /// <summary>
        /// Checks that saving a sale without processing it raises Allocated on the kitset's
        /// Auckland balance by the sold quantity.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveOnlyProductBalanceAllocated_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prodKit = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 5, 100);
            receiveKitset.ProcessCommand.Execute(true);


            // Snapshot of the balance after the receipt but before the sale, so the assertion
            // measures only the sale's effect.
            DOProductBalance productBalanceKitComponent = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            ManualSaleProductsViewModel locVm5 = Helper_ManualSaleSingleItem(kitsetCode, site1, 2, 150);
            locVm5.SaveCommand.Execute(true);



            DOProductBalance productBalanceKitComponetn2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            // Two units saved, so Allocated must be exactly the earlier value plus 2.
            Assert.AreEqual(productBalanceKitComponent.Allocated + 2, productBalanceKitComponetn2.Allocated);

        }

        /// <summary>
        /// Two separate saved sales of 2 and 1 units must add up in Allocated.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveMultiProductBalanceAllocated_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prodKit = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 5, 100);
            receiveKitset.ProcessCommand.Execute(true);


            DOProductBalance productBalanceKitComponent = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            ManualSaleProductsViewModel saleProd = Helper_ManualSaleSingleItem(kitsetCode, site1, 2, 150);
            saleProd.SaveCommand.Execute(true);

            // A second, independent sale view model replaces the first; both saved sales stay
            // outstanding against the same balance.
            saleProd = Helper_ManualSaleSingleItem(kitsetCode, site1, 1, 150);
            saleProd.SaveCommand.Execute(true);



            DOProductBalance productBalanceKitComponetn2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            // 2 + 1 = 3 above the pre-sale snapshot.
            Assert.AreEqual(productBalanceKitComponent.Allocated + 3, productBalanceKitComponetn2.Allocated);

        }

        /// <summary>
        /// Checks that editing a saved sale and saving again replaces its allocation instead of
        /// adding to it.
        /// </summary>
        [TestMethod()]
        [TestCategory("ProductsKitsets")]
        public void KitsetManualSaleSaveEditSaveProductBalanceAllocated_Valid()
        {
            var site1 = "Auckland";
            var site2 = "Christchurch";
            DOProductLocation prodLocation1 = Helper_AddProductLocation(site1);
            DOProductLocation prodLocation2 = Helper_AddProductLocation(site2);

            var kitsetCode = CreateKitsetSuper400();

            DOProduct prodKit = MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(kitsetCode);


            ReceiveProductsViewModel receiveKitset = Helper_ReceiveProductSingleItem(kitsetCode, site1, 5, 100);
            receiveKitset.ProcessCommand.Execute(true);


            DOProductBalance productBalanceKitComponent = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            ManualSaleProductsViewModel saleProd = Helper_ManualSaleSingleItem(kitsetCode, site1, 2, 150);
            saleProd.SaveCommand.Execute(true);


            // Helper_ManualSaleEditTransaction returns a sale view model for the kitset at site1,
            // whose SelectedTransactionLine is changed below.
            saleProd = Helper_ManualSaleEditTransaction(kitsetCode, site1);
            saleProd.SelectedTransactionLine.Quantity = 3;
            // Quantity goes from 2 to 3 and the sale is saved again.
            saleProd.SaveCommand.Execute(true);



            DOProductBalance productBalanceKitComponetn2 = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodKit.ProductID, prodLocation1.ProductLocationID);



            // Expected is the snapshot plus 3, not plus 5: the first save allocated 2 and the edit
            // adds only the difference, 2 + (3 − 2) = 3.
            Assert.AreEqual(productBalanceKitComponent.Allocated + 3, productBalanceKitComponetn2.Allocated);

        

        }


    }
}
