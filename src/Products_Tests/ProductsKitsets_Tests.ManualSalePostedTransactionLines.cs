using Cinch;
using Mellelix.CommonUtilities;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Products_Tests
{
    /// <summary>
    /// Tests for checking Product Receive Transactions and Manual Sale Transactions for Kitsets
    /// </summary>
    public partial class ProductsKitsets_Tests : ProductTestBase
    {
        #region Manual Sale

        #region Transaction
        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionAdded_Valid()
        {
            // Auckland is the stock location every receipt and sale in this test uses, and the
            // posted transactions are later read back by its ProductLocationID.
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            // Both locations are added before the product is created, so the kitset exists where
            // more than one stock location is set up. Only the Auckland location is queried
            // afterwards.
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            // Each test builds its own kitset through CreateKitsetSuper400 and uses the returned
            // code for the receipt, the sale and the final comparison, so no test depends on stock
            // left by another.
            var newSuperKitsetProductCode = CreateKitsetSuper400(); 
            
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location);
            // The receipt must be processed before the sale. The sale draws on quantity on hand in
            // Auckland, and that quantity comes only from this receipt.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location);
            // Processing the sale posts it, and GetProductPostedTransactions below reads only
            // posted transactions for the location.
            processProductsVM.ProcessCommand.Execute(true);

            
            //Check the posted transaction is there            
            var listPostedTransactions = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocationFrom.ProductLocationID, true);
            // This asserts only that the posted transaction list came back. The later tests index
            // into it to check the line's fields.
            Assert.IsNotNull(listPostedTransactions, "Manual Sale transaction not saved");
        }
        #endregion

        #region Transaction Lines

        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED
        /// </summary>
        [TestCategory("ProductsKitsets")] 
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineAdded_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400(); 
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location);
            // The receipt has to be posted first so the sale has Auckland stock to take from.
            receiveProductsVM.ProcessCommand.Execute(true);
           //Get product again (as want to include LatestUnitCost)
            var productInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference); 
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location);
            processProductsVM.ProcessCommand.Execute(true);
            
            //Check the posted transaction is there
            var listPostedTransactions = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocationFrom.ProductLocationID, true);

            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            // Lines are fetched by the ID of the first posted transaction for Auckland. This
            // relies on the sale being the first transaction the query returns for that location.
            var listTransactionLine = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(postedTransaction.ProductTransactionID);

            Assert.AreNotEqual(0, listTransactionLine.Count, "Manual Sale transaction lines not saved");
        }
        #endregion

        #region Transaction Line ProductCode
        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE PRODUCT CODE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineProductCode_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400(); 
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location);
            // The sale cannot be processed until this receipt has put quantity on hand in
            // Auckland.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(
                receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location);
            processProductsVM.ProcessCommand.Execute(true);


            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            // Indexing [0] on the posted list above throws if the sale was not posted for this
            // location, so a failed post surfaces as an exception rather than an assertion
            // failure.
            var listTransactionLine =
               TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            // A single-item sale is expected to produce exactly one line, so the first line is the
            // sold kitset.
            var newTransactionLine = listTransactionLine[0];

            // The line must carry the code returned by CreateKitsetSuper400, not a component code
            // of the kitset.
            Assert.AreEqual(newSuperKitsetProductCode, newTransactionLine.ProductCode);
        }
        #endregion

        #region Transaction Line ProductID
        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE PRODUCTID
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineProductID_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);


            var newSuperKitsetProductCode = CreateKitsetSuper400();
            // The product is read back here so its ProductID can be compared with the line's
            // ProductIDReference at the end.
            var kitsetsuper = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode,location);
            // The receipt is posted before the sale so Auckland has stock to sell.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode,location);
            processProductsVM.ProcessCommand.Execute(true);


            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(postedTransaction.ProductTransactionID);

            var newTransactionLine = listTransactionLine[0];

            // ProductIDReference on the sale line must point at the kitset itself.
            Assert.AreEqual(kitsetsuper.ProductID, newTransactionLine.ProductIDReference);
        }
        #endregion

        #region Transaction Line Quantity
        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE QUANTITY
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineQuantity_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400();
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location);
            // The receipt defaults to a single unit here, which is the stock the one-unit sale
            // consumes.
            receiveProductsVM.ProcessCommand.Execute(true);
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode,location);
            // The sale helper's default quantity is what the assertion below compares against as
            // 1.
            processProductsVM.ProcessCommand.Execute(true);
            
            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            // One unit was sold, so the posted line quantity must be 1 and not a per-component
            // count.
            Assert.AreEqual(1d, newTransactionLine.Quantity);
        }
        #endregion

        #region Transaction Line Rate
        /// <summary>
        /// A POSTED SINGLE ITEM MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE RATE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineRate_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);
            
            
            var newSuperKitsetProductCode = CreateKitsetSuper400();
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 75d);
            // The receipt is posted at rate 75 while the sale uses rate 100. This keeps the
            // receipt rate distinct from the expected sale rate.
            receiveProductsVM.ProcessCommand.Execute(true);
           TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode,location, 1d, 100d);
            // The sale is processed at rate 100 for one unit.
            processProductsVM.ProcessCommand.Execute(true);

            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            // Rate is the sale price given to the helper (100), not the receipt rate (75) or any
            // stored cost.
            Assert.AreEqual(100d, newTransactionLine.Rate);
        }
        #endregion

        #region Transaction Line UnitCost

        #region Transaction Line UnitCost Average
        /// <summary>
        /// A POSTED SINGLE ITEM 1 SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE UNIT COST USING PRODUCTS AVERAGE COST TYPE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineUnitCostAverage_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400();
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //set application setting
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Average;
            // The costing type is saved before the product costs are set and before any receipt is
            // posted, so posting reads Average.
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // The broadcast tells listeners that application settings changed, so cached settings
            // are reloaded before the receipt and sale are processed.
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);

            //### VERY IMPORTANT!!!! ####
            //set the average and latest shipping and purchase costs so that when we process the manual sale it knows what unit cost to use
            newKitsetProductSuperInfo.LatestShippingCost = (decimal)(20.0f);
            // The float literals convert to decimal exactly because they are whole numbers.
            newKitsetProductSuperInfo.LatestPurchaseCost = (decimal)(90.0f);
            newKitsetProductSuperInfo.AverageShippingCost = (decimal)(25.0f);
            newKitsetProductSuperInfo.AveragePurchaseCost = (decimal)(100.0f);
            // SaveProduct's result replaces the local copy, so later changes start from the stored
            // values. The costs must be saved before the sale is posted, because posting reads
            // them.
            newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(newKitsetProductSuperInfo);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 75d);
            // A receipt at 75 leaves stock for the sale. The average cost expected below still
            // matches the stored average figures, not this receipt.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location, 1d, 100d);
            // The posted line Cost is computed when this sale is processed, using the costing type
            // saved above.
            processProductsVM.ProcessCommand.Execute(true);


            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            #region Compare Transaction Unit Cost

            //Everything perfect!!!
            Assert.AreEqual(125d, newTransactionLine.Cost);
            #endregion
        }

        #endregion

        #region Transaction Line UnitCost Latest

        /// <summary>
        /// A POSTED SINGLE ITEM 1 SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE UNIT COST USING PRODUCTS LATEST COST TYPE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedSingleItemTransactionLineUnitCostLatest_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400();
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //set application setting
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Latest;
            // Latest is saved and broadcast before costs are set and the receipt is posted, so
            // both see the Latest costing type.
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // Settings listeners must reload before the receipt so the Latest rule applies to it.
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);

            //### VERY IMPORTANT!!!! ####
            //set the average and latest shipping and purchase costs so that when we process the manual sale it knows what unit cost to use
            newKitsetProductSuperInfo.LatestShippingCost = (decimal)(20.0f);
            // Latest figures (90 + 20) and average figures (25 + 100) differ, so a line costed by
            // the wrong type fails the assertion.
            newKitsetProductSuperInfo.LatestPurchaseCost = (decimal)(90.0f);
            newKitsetProductSuperInfo.AverageShippingCost = (decimal)(25.0f);
            newKitsetProductSuperInfo.AveragePurchaseCost = (decimal)(100.0f);
            // These costs are persisted before the receipt so that the receipt and the sale start
            // from them.
            newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(newKitsetProductSuperInfo);

            //post a receipt transaction so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 75d);
            // The receipt at 75 comes before the sale, and its rate lines up with the expected
            // latest cost.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location, 1d, 100d);
            processProductsVM.ProcessCommand.Execute(true);


            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            #region Compare Transaction Unit Cost

            //Everything perfect!!!
            Assert.AreEqual(95d, newTransactionLine.Cost);
            #endregion
        }

        #endregion

        #endregion

        #region Multiple Quantity

        #region UnitCost

        #region Transaction Line UnitCost Average

        /// <summary>
        /// A MULTI-QUANTITY MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE COST AFTER POST USING PRODUCTS AVERAGE COST TYPE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedMultiQuantityTransactionLineCostAverage_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);

            var newSuperKitsetProductCode = CreateKitsetSuper400();
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //set application setting
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Average;
            // Average costing is saved and broadcast before the product costs and the three
            // receipts, so every receipt posts under Average.
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);

            //### VERY IMPORTANT!!!! ####
            //set the average and latest shipping and purchase costs so that when we process the manual sale it knows what unit cost to use
            newKitsetProductSuperInfo.LatestShippingCost = (decimal)(20.0f);
            newKitsetProductSuperInfo.LatestPurchaseCost = (decimal)(90.0f);
            newKitsetProductSuperInfo.AverageShippingCost = (decimal)(25.0f);
            newKitsetProductSuperInfo.AveragePurchaseCost = (decimal)(100.0f);
            // The stored costs are saved before any receipt so the averaging starts from these
            // values.
            newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(newKitsetProductSuperInfo);

            //post 3 receipt transactions so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 100d);
            // Three single receipts at 100, 110 and 150 give three units on hand with different
            // rates, so the average and latest rules lead to different costs.
            receiveProductsVM.ProcessCommand.Execute(true);

            receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 110d);
            receiveProductsVM.ProcessCommand.Execute(true);

            receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 150d);
            // Only the last receipt view model is kept. The product ID read from it is the same on
            // all three receipts.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location, 1d, (200d));
            // The sale rate of 200 differs from every cost figure, so Rate and Cost cannot be
            // confused in the check.
            processProductsVM.ProcessCommand.Execute(true);

            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            #region Compare Transaction Unit Cost
            // The expected cost equals the stored averages, 100 + 25 = 125, and not an average of
            // the receipt rates (100, 110, 150 give 120).
            Assert.AreEqual(125d, newTransactionLine.Cost);
            #endregion
        }

        #endregion


        #region Transaction Line UnitCost Latest

        /// <summary>
        /// A MULTI-QUANTITY MANUAL SALE WAS ADDED WITH THE CORRECT TRANSACTION LINE UNIT COST USING PRODUCTS LATEST COST TYPE
        /// </summary>
        [TestCategory("ProductsKitsets")]
        [TestMethod]
        public void KitsetManualSalePostedMultiQuantityTransactionLineCostLatest_Valid()
        {
            var location = "Auckland";
            var anotherlocation = "Christchurch";
            var productLocationFrom = Helper_AddProductLocation(location);
            var productLocationTo = Helper_AddProductLocation(anotherlocation);


            var newSuperKitsetProductCode = CreateKitsetSuper400();
            //Get product again (as want to include LatestUnitCost
            var newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductCode(newSuperKitsetProductCode);

            //set application setting
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            // Products_UpdateLatestCost is switched on together with Latest, so each receipt can
            // move the latest purchase cost.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.Latest;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // The broadcast must come before the receipts so the update-latest setting is active
            // when they post.
            Mediator.Instance.NotifyColleagues("Admin.AppSettingsChangedMessage", true);


            //### VERY IMPORTANT!!!! ####
            //set the average and latest shipping and purchase costs so that when we process the manual sale it knows what unit cost to use
            newKitsetProductSuperInfo.LatestShippingCost = (decimal)(20.0f);
            newKitsetProductSuperInfo.LatestPurchaseCost = (decimal)(90.0f);
            newKitsetProductSuperInfo.AverageShippingCost = (decimal)(25.0f);
            newKitsetProductSuperInfo.AveragePurchaseCost = (decimal)(100.0f);
            // Costs are saved before the receipts so the receipts update the stored latest cost in
            // order.
            newKitsetProductSuperInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(newKitsetProductSuperInfo);

            //post 3 receipt transactions so can have quantity on hand in Auckland
            var receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 100d);
            // Receipts are posted in the order 100, 110, 150, and the last one processed sets the
            // expected latest cost.
            receiveProductsVM.ProcessCommand.Execute(true);

            receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 110d);
            receiveProductsVM.ProcessCommand.Execute(true);

            receiveProductsVM = Helper_ReceiveProductSingleItem(newSuperKitsetProductCode, location, 1d, 150d);
            // This last receipt at 150 must stay last for the expected 170 to hold.
            receiveProductsVM.ProcessCommand.Execute(true);
            //Get product again (as want to include LatestUnitCost)
            TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveProductsVM.CurrentTransaction.TransactionLines[0].ProductIDReference);
            //create a  manual sale
            var processProductsVM = Helper_ManualSaleSingleItem(newSuperKitsetProductCode, location, 1d, (100d));
            // The sale at rate 100 uses one of the three units received.
            processProductsVM.ProcessCommand.Execute(true);

            //Check the posted transaction is there
            var listPostedTransactions =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false,
                                                                                                productLocationFrom.
                                                                                                    ProductLocationID,
                                                                                                true);
            //now retrieved the transaction line saved
            var postedTransaction = listPostedTransactions[0];
            var listTransactionLine =
                TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(
                    postedTransaction.ProductTransactionID);
            var newTransactionLine = listTransactionLine[0];

            #region Compare Transaction Unit Cost
            // The expected cost equals the last receipt rate plus LatestShippingCost: 150 + 20 =
            // 170.
            Assert.AreEqual(170d, newTransactionLine.Cost);
            #endregion
        }


        #endregion

        #endregion
        #endregion
        #endregion

    }
}
