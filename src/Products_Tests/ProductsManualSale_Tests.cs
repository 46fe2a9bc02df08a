/*
 * MSTest cases for the manual sale workflow, driven through the same view models and client calls
 * the application uses. Most tests first create locations and a product with the inherited Helper_
 * methods and post a receipt into the sale location. They then build a manual sale view model and
 * run either SaveCommand or ProcessCommand on it. Results are read back through
 * TestBase.MainVM.CurrentClientHelper.ClientProducts: saved transactions and Allocated after a
 * save; posted transactions, InStockQuantity, serial records and serial history after processing.
 * Order matters inside each test: costing settings are saved and broadcast, and product cost
 * fields saved, before the receipt is processed, and the receipt is processed before the sale view
 * model is built. Dialogs raised by the view models are answered from
 * testUIVservice.ShowDialogResultResponders, which the test fills before running the command that
 * opens the dialog.
 */
using System;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.DataObjects.Products;
using Mellelix.CommonUtilities;
using Mellelix.ViewModels;
using Cinch;

namespace Mellelix.Tests.Products_Tests
{
    /// <summary>
    /// MSTest discovers this class through [TestClass] and runs each [TestMethod] in it. The class
    /// declares no fields. Helper_AddProductLocation, Helper_AddProduct,
    /// Helper_ReceiveProductSingleItem, Helper_ManualSaleSingleItem,
    /// Helper_ManualSaleEditTransaction and testUIVservice are used unqualified, so they are
    /// members inherited through ProductTestBase. TestBase.MainVM is a static member that every
    /// test here shares. Nothing in this class puts back the settings a test writes to that shared
    /// context, so a test that does not set a costing type reads whatever value the context holds
    /// when it runs.
    /// </summary>
    [TestClass]
    public class ProductsManualSale_Tests : ProductTestBase
    {
        /// <summary>
        /// Validate that a manual sale has been created and a single transaction added to a product location
        /// that has already received a product as the sale is not being posted
        /// Expected to be valid
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionAdded_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            // Helper_AddProductLocation returns the location it created. Only the sale location's
            // object is kept, because the transaction query after the save filters on its
            // ProductLocationID.
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            // The receipt goes into saleLoc, the same location the sale later draws from, so the
            // sale meets stock already received there. Only code and location are passed here;
            // tests that want a set quantity and cost add two more arguments after the location.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            // ProcessCommand posts the receipt before the sale view model exists, so anything the
            // sale reads about stock or cost already includes it. Execute takes the command
            // parameter, and every command in this class is given true.
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // SaveCommand stores the sale without posting it, so the test looks for it among saved
            // transactions. The Posted tests call GetProductPostedTransactions with the same
            // arguments instead.
            vm.SaveCommand.Execute(true);
            // The query is scoped to the sale location's ID. Every transaction query in this class
            // passes the three boolean arguments as true, false, true, so only the location and
            // the saved-or-posted choice vary.
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);

            //Assert
            Assert.AreNotEqual(0, transactionList.Count, "Manual Sale transaction not saved");
        }

        /// <summary>
        /// Validate that a manual sale has been created and transaction lines added to a product location
        /// that has already received a product as the sale is not being posted
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineAdded_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            // Indexing [0] treats the first returned transaction as the sale. If the result is
            // empty this line throws before the assertion runs, so a missing save shows up as an
            // exception here rather than as the assertion's message.
            var transaction = transactionList[0];
            // Lines are fetched in a separate call keyed on ProductTransactionID. The last test in
            // this class reads them straight from transaction.TransactionLines instead.
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);

            //Assert
            Assert.AreNotEqual(0, transactionLines.Count, "Manual Sale transaction lines not saved");
        }

        /// <summary>
        /// Validate that a manual sale has been created and transaction line product code is the same as the product code
        /// added to the tran when creating the product
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineProductCode_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            // Every test that declares prodCode uses this same code and adds the product anew
            // through Helper_AddProduct before receiving it.
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // Only the first line is inspected. The sale was built for a single product, so one
            // line is expected, and its ProductCode should match the code the product was created
            // with.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(prodCode, transactionLine.ProductCode);
        }

        /// <summary>
        /// Validate that a manual sale has been created and transaction line product ID is the same as the product ID
        /// added to the tran when creating the product
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineProductID_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            // Unlike the tests above, this one keeps the DOProduct returned by Helper_AddProduct,
            // so its ProductID can be compared with the line's ProductIDReference.
            DOProduct product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The assertion compares IDs, not codes, so it checks the stored link from line to
            // product, which the previous test's code check shows only indirectly.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(product.ProductID, transactionLine.ProductIDReference);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line quantity is one
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(1, transactionLine.Quantity);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line rate is correct
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineRate_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(100, transactionLine.Rate);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line tax group is set
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineTaxGroup_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The test never assigns a tax group. A TaxGroupID other than 0 shows that one was
            // filled in while the line was built or saved; the assertion treats 0 as none.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreNotEqual(0, transactionLine.TaxGroupID);
        }

        /// <summary>
        /// Validate that a manual sale has been created and that the order number has not been changed
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyOrderNumberSame_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // OrderNumber is read before SaveCommand runs, so the assertion compares the number
            // the view model started with against the stored one. Reading it after the save would
            // only compare the saved value with itself.
            String orderNumber = vm.CurrentTransaction.OrderNumber;
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            // FirstOrDefault returns null on an empty list. In that case reading
            // transaction.OrderNumber below throws a NullReferenceException instead of reaching
            // the assertion's message.
            var transaction = transactionList.FirstOrDefault();

            //Assert
            Assert.AreEqual(orderNumber, transaction.OrderNumber, "Order number changed");
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct for average price setting
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineUnitCostAverage_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // The costing type is set on the shared settings context before the product's costs
            // are changed and before anything is received or sold, so both the receipt and the
            // sale run under UseAverageCost.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseAverageCost;
            // SaveApplicationSettings stores the edited context through ClientSecurity, so the new
            // costing type is in place for the client calls the receipt and the sale make later.
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            // NotifyColleagues broadcasts AppSettingsChangedMessage through Cinch's mediator with
            // true as the payload, so view models registered for that token can pick up the saved
            // settings. It is sent before the receipt and sale view models are created.
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            // The latest pair (20 shipping, 90 purchase) and the average pair (25 shipping, 100
            // purchase) are given different values, so the cost read back on the line shows which
            // pair the costing type selected.
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            // SaveProduct's return value replaces the local product, so later code works with what
            // was stored. The costs are saved before the receipt, so the receipt is processed
            // against them.
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // The receipt here is quantity 1 at cost 75. Other tests in this class show the third
            // argument is a quantity and the fourth a unit cost: 16 received less 4 sold is
            // expected to leave 12, and a receipt at 105 is expected back as a serial's UnitCost.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The expected 125 uses neither the receipt cost of 75 nor the sale rate of 100. The
            // test therefore expects the line cost to come from the product's average fields set
            // above, not from this receipt.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(125, transactionLine.Cost);//25 shipping 100 purchase Average setting
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct for latest price setting
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineUnitCostLatest_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Products_UpdateLatestCost is switched on only here, in the posted single-item latest
            // test and in the posted multi-receipt latest test. The other latest-cost tests leave
            // it as the shared context holds it.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            // Both settings are assigned before the single SaveApplicationSettings call that
            // stores them together, and the mediator message is sent only after that save.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseLatestCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // This is the same single receipt of 1 at 75, and the product fields match the average
            // test. Any difference in the expected cost between the two tests therefore comes only
            // from the settings changed above.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The expected 95 differs from the average test's 125 even though product fields,
            // receipt and sale are identical, so the assertion checks that switching the costing
            // type changes where the line cost comes from.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(95, transactionLine.Cost);//20 latest shipping 90 Latest Purchase, no change to average with update latest set to true and this is the first time a product has been received
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyMultiQuantityTransactionLineCostAverage_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Only the costing type changes here. UpdateLatestCost is not assigned, so it keeps
            // whatever the shared context holds.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseAverageCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // Three separate receipts of one unit each are posted, at 100, 110 and 150. Each
            // Helper_ReceiveProductSingleItem call builds a new view model, and receiveVm is
            // reassigned, so only the last one stays referenced.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 110);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 150);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 200);
            // ProcessCommand posts this sale, so the check below reads
            // GetProductPostedTransactions. One unit is sold at rate 200 out of the three
            // received.
            vm.ProcessCommand.Execute(true);

            //Assert
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];
            // The expected 125 is the same as after a single receipt at 75. The test therefore
            // expects receipts at 100, 110 and 150 to leave the cost taken from the average fields
            // unchanged.
            Assert.AreEqual(125, transactionLine.Cost);//25 shipping 100 purchase Average setting
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyMultiQuantityTransactionLineCostLatest_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Only the costing type is changed in this test; Products_UpdateLatestCost is not
            // assigned.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseLatestCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // A single receipt brings in 3 units at 75 in one transaction, unlike the three
            // one-unit receipts of the average variant above.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 3, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // The sale of 1 unit at rate 100 is processed, so the check below reads posted
            // transactions even though the test name says SaveOnly.
            vm.ProcessCommand.Execute(true);

            //Assert
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];
            // 95 is also what the single-unit latest tests expect after one receipt at 75.
            // Receiving 3 units in one receipt is therefore expected to leave the unit cost on the
            // sale line unchanged.
            Assert.AreEqual(95, transactionLine.Cost);
        }

        /// <summary>
        /// Validate that a posted manual sale has been created and a single transaction added to a product location
        /// </summary>
        [TestMethod]
        [TestCategory("Products")]
        public void ManualSalePostedSingleItemTransactionAdded_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // ProcessCommand posts the sale. From here the Posted tests mirror the SaveOnly ones
            // but query GetProductPostedTransactions. This test and the next three are the only
            // ones in the class tagged with the Products category, so filtering on that category
            // runs just those four.
            vm.ProcessCommand.Execute(true);
            // The same location filter and boolean arguments as the saved query are used. Only the
            // method name decides whether posted or saved transactions come back.
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);

            //Assert
            Assert.AreNotEqual(0, transactionList.Count, "Manual Sale transaction not saved");
        }

        /// <summary>
        /// Validate that a posted manual sale has been created and transaction lines added to a product location
        /// </summary>
        [TestCategory("Products")]
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineAdded_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            // As in the SaveOnly variant, the first posted transaction at the location is taken as
            // the sale, and an empty list throws here.
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);

            //Assert
            Assert.AreNotEqual(0, transactionLines.Count, "Manual Sale transaction lines not saved");
        }

        /// <summary>
        /// Validate that a manual sale has been created and transaction line product code is the same as the product code
        /// added to the tran when creating the product
        /// </summary>
        [TestMethod]
        [TestCategory("Products")]
        public void ManualSalePostedSingleItemTransactionLineProductCode_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The ProductCode on the first posted line should equal the code the product was
            // created with, matching the saved-sale check.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(prodCode, transactionLine.ProductCode);
        }

        /// <summary>
        /// Validate that a manual sale has been created and transaction line product ID is the same as the product ID
        /// added to the tran when creating the product
        /// </summary>
        [TestCategory("Products")]
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineProductID_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            // As in the SaveOnly product ID test, the DOProduct is kept only so its ProductID can
            // be compared with the posted line.
            DOProduct product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(product.ProductID, transactionLine.ProductIDReference);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line quantity is one
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // Posting with the two-argument helper is expected to leave the line quantity at 1,
            // the same as the saved variant.
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(1, transactionLine.Quantity);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line rate is correct
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineRate_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            // This posted rate test passes quantity and cost to both helpers: the receipt is 1 at
            // 75 and the sale 1 at 100. The expected Rate of 100 is the value passed to the sale,
            // not the receipt cost.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // Rate is read from the stored line after posting, so the check covers whether the
            // rate survives processing, not just what the view model held.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(100, transactionLine.Rate);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct for average price setting
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineUnitCostAverage_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // The average-costing setup here repeats the SaveOnly average test exactly, so the two
            // tests differ only in posting instead of saving.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseAverageCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // Posting this sale is expected to yield the same 125 as saving it, so processing is
            // not expected to recost the line from the receipt at 75.
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(125, transactionLine.Cost);//25 shipping 100 purchase Average setting
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct for latest price setting
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineUnitCostLatest_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // UpdateLatestCost and UseLatestCost are set together, as in the SaveOnly latest test,
            // before the single save and broadcast.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseLatestCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // Under these settings the posted line is expected to carry the same 95 as the saved
            // one.
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(95, transactionLine.Cost);//20 latest shipping 90 Latest Purchase, no change to average with update latest set to true and this is the first time a product has been received
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSalePostedMultiQuantityTransactionLineCostAverage_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseAverageCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // Three one-unit receipts at 100, 110 and 150, each posted before the next is built,
            // repeat the SaveOnly multi-receipt average test.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 110);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 150);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 200);
            // The sale of 1 unit at 200 is processed. The expected 125 matches the single-receipt
            // average tests, so these receipts are expected not to alter the average-based cost.
            vm.ProcessCommand.Execute(true);

            //Assert
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];
            Assert.AreEqual(125, transactionLine.Cost);//25 shipping 100 purchase Average setting
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSalePostedMultiQuantityTransactionLineCostLatest_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Unlike the SaveOnly multi-quantity latest test, this one also sets UpdateLatestCost.
            // Its receipts are three separate one-unit postings rather than one receipt of 3.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_UpdateLatestCost = true;
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseLatestCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            product.LatestShippingCost = 20;
            product.LatestPurchaseCost = 90;
            product.AverageShippingCost = 25;
            product.AveragePurchaseCost = 100;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // The three receipts are posted in order 100, 110, 150, so the last cost received is
            // 150.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 110);
            receiveVm.ProcessCommand.Execute(true);
            receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 150);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // One unit is sold at rate 100 and processed. The expected cost below is read from the
            // posted line.
            vm.ProcessCommand.Execute(true);

            //Assert
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];
            // The expected 170 differs from the 95 expected after one receipt at 75 under the same
            // settings. With UpdateLatestCost on, the test therefore expects these three receipts
            // to move the cost this line picks up.
            Assert.AreEqual(170, transactionLine.Cost);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line tax group is set
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineTaxGroup_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // The sale is posted instead of saved; the tax group is checked on the stored line as
            // in the SaveOnly variant.
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // As before, a non-zero TaxGroupID is taken to mean a tax group was assigned without
            // the test supplying one.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreNotEqual(0, transactionLine.TaxGroupID);
        }

        /// <summary>
        /// Validate that a manual sale has been created and that the order number has not been changed
        /// </summary>
        [TestMethod]
        public void ManualSalePostedOrderNumberSame_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc);
            // The order number is captured before ProcessCommand, so the assertion can show
            // whether posting assigns a different number than the view model started with.
            String orderNumber = vm.CurrentTransaction.OrderNumber;
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            // FirstOrDefault gives null on an empty posted list, and then reading OrderNumber
            // below throws instead of failing with the given message.
            var transaction = transactionList.FirstOrDefault();

            //Assert
            Assert.AreEqual(orderNumber, transaction.OrderNumber, "Order number changed");
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line unit cost is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSalePostedMultiQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Ten units are received at 100, so selling 5 stays within what is on hand at the
            // location.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 10, 100);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 5, 237.18);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList.FirstOrDefault();
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // FirstOrDefault returns the first line or null. With null, reading Quantity below
            // throws rather than failing the assertion.
            var transactionLine = transactionLines.FirstOrDefault();
           
            //Assert
            Assert.AreEqual(5, transactionLine.Quantity);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line total is correct when sale that qty is larger than a single unit conversion
        /// </summary>
        [TestMethod]
        public void ManualSalePostedMultiQuantityTransactionLineTotal_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 10, 100);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 5, 237.18);
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList.FirstOrDefault();
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The expected total is 5 × 237.18 = 1185.90, quantity times rate. Neither the receipt
            // cost of 100 nor any tax figure is part of the expected value.
            var transactionLine = transactionLines.FirstOrDefault();

            //Assert
            Assert.AreEqual(1185.9, transactionLine.TransactionLineTotal);
        }

        /// <summary>
        /// Validate that a posted manual sale has been created then transaction line total is correct
        /// </summary>
        [TestMethod]
        public void ManualSalePostedSingleItemTransactionLineTotal_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // One unit at rate 100 is posted against a receipt at 75.
            vm.ProcessCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductPostedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // Expected total 1 × 100 = 100: for a single unit the total equals the rate, and the
            // receipt cost of 75 is not in it.
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(100, transactionLine.TransactionLineTotal);
        }

        /// <summary>
        /// Validate that a saved manual sale has been created then transaction line quantity is correct when sale qty is larger than one
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyMultiQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 10, 100);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 5, 237.18);
            // Saved rather than posted: the line is expected to carry quantity 5 already after a
            // save.
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList.FirstOrDefault();
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines.FirstOrDefault();

            //Assert
            Assert.AreEqual(5, transactionLine.Quantity);
        }

        /// <summary>
        /// Validate that a saved manual sale has been created then transaction line total is correct when sale qty is larger than one
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyMultiQuantityTransactionLineTotal_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 10, 100);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 5, 237.18);
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList.FirstOrDefault();
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            // The same 5 × 237.18 = 1185.90 as the posted variant is expected after only a save,
            // so the total is expected on the stored line before posting.
            var transactionLine = transactionLines.FirstOrDefault();

            //Assert
            Assert.AreEqual(1185.9, transactionLine.TransactionLineTotal);
        }

        /// <summary>
        /// Validate that a manual sale has been created then transaction line total is correct
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlySingleItemTransactionLineTotal_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 75);
            receiveVm.ProcessCommand.Execute(true);
            var prodInfo = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(receiveVm.CurrentTransaction.TransactionLines[0].ProductIDReference);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 100);
            // A single unit at rate 100 is saved, and the line total is expected to equal that
            // rate as in the posted test.
            vm.SaveCommand.Execute(true);
            var transactionList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true);
            var transaction = transactionList[0];
            var transactionLines = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductTransactionLinesByTransactionID(transaction.ProductTransactionID);
            var transactionLine = transactionLines[0];

            //Assert
            Assert.AreEqual(100, transactionLine.TransactionLineTotal);
        }

        /// <summary>
        /// Validate that a manual sale has been created and the product balance after sale has been allocated when not posted
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyProductBalanceAllocated_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var prodInfo = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Five units are received and posted, so the location has stock the sale can allocate.
            // Helper_AddProduct's return value supplies the ProductID for both balance reads.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 5, 100);
            receiveVm.ProcessCommand.Execute(true);
            // The balance before the sale is read after the receipt is posted, so the comparison
            // isolates the sale's effect. Asserting against balB4Sale.Allocated rather than a
            // fixed number lets the test hold whatever the receipt left in Allocated.
            DOProductBalance balB4Sale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);
            // A save, not a process: the test expects the 2 units sold to move into Allocated
            // while the sale stays unposted.
            vm.SaveCommand.Execute(true);
            // The balance is read for the same product and location pair as before the sale, so
            // both reads refer to one balance record.
            DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Assert
            Assert.AreEqual(balB4Sale.Allocated + 2, balAfterSale.Allocated);
        }

        /// <summary>
        /// Validate that a manual sale has been created and the product balance after sales have been allocated when not posted
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveMultiProductBalanceAllocated_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var prodInfo = this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 5, 100);
            receiveVm.ProcessCommand.Execute(true);
            DOProductBalance balB4Sale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);
            // The first of two separate sales saves 2 units.
            vm.SaveCommand.Execute(true);
            // The responder queue is emptied between the two sales, so nothing queued or left over
            // around the first SaveCommand can answer a dialog raised for the second sale.
            testUIVservice.ShowDialogResultResponders.Clear();
            // A second, separate sale of 1 unit is built and saved. Allocations are expected to
            // add up: 2 + 1 = 3 above the level before either sale.
            vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 150);
            vm.SaveCommand.Execute(true);

                // One balance read after both saves covers both sales, since they share the
                // product and location.
                DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Assert
            Assert.AreEqual(balB4Sale.Allocated + 3, balAfterSale.Allocated);
        }

        /// <summary>
        /// Validate that a manual sale has been created and the product balance after sale has been allocated when not posted
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveEditSaveProductBalanceAllocated_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var prodInfo = this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 5, 100);
            receiveVm.ProcessCommand.Execute(true);
            DOProductBalance balB4Sale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);
            // The sale is first saved with 2 units, which the previous test shows raises Allocated
            // by 2.
            vm.SaveCommand.Execute(true);
            // The queue is cleared before the edit view model is built, as in the multi-sale test,
            // so the edit starts with no responders queued.
            testUIVservice.ShowDialogResultResponders.Clear();
            // Helper_ManualSaleEditTransaction is called with the same product and location; the
            // test expects it to open the saved sale rather than start a new one.
            vm = this.Helper_ManualSaleEditTransaction(prodCode, saleLoc);
            // The line quantity goes from 2 to 3. If the edit added to the earlier allocation
            // instead of replacing it, Allocated would rise by 5, not by the 3 asserted.
            vm.SelectedTransactionLine.Quantity = 3;
            vm.SaveCommand.Execute(true);
            DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Assert
            Assert.AreEqual(balB4Sale.Allocated + 3, balAfterSale.Allocated);
        }


        /// <summary>
        /// Validate that a manual sale has been created and quantity in the product balance that is allocated has not changed when "Track qty" product is removed
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyProductBalanceAllocatedNoTrackQuantities_Invalid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            DOProduct product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Quantity tracking is turned off before any receipt or sale, and no receipt is posted
            // in this test.
            product.TrackQuantities = false;
            // The product is saved with the flag off before the search and the sale below read it.
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // SearchProductsPaged's record-count argument is an out long, so a long variable has
            // to exist before the call.
            var multiPageingRecordCount = 0L;
            // The search asks for page 1 with 10 rows, filtered on the product code and the
            // ReceivablesProductsByLocation grid type. With a fresh product, one page is enough to
            // find it if it is listed.
            var searchResults = TestBase.MainVM.CurrentClientHelper.ClientProducts.SearchProductsPaged(true, true, prodCode, 1, 10, out multiPageingRecordCount, LookupGridType.ReceivablesProductsByLocation);
            // The comparison ignores case, so a listing of the code in another letter case still
            // counts as found.
            var found = searchResults.Any(x => x.ProductCode.Equals(prodCode, StringComparison.InvariantCultureIgnoreCase));
            // If the product shows up in the receivable list the test stops here with its own
            // message, before the sale is built.
            if (found) Assert.Fail("Product has Track Quantities set to false but is in the receivable product list");
            // The sale is built for 2 units at 150 even though nothing was received.
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);

            //Act
            vm.SaveCommand.Execute(true);
            // The balance is read for the sale location after the save.
            DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(product.ProductID, productLocation.ProductLocationID);

            //Assert
            Assert.AreEqual(0, balAfterSale.Allocated);
        }

        /// <summary>
        /// Validate that a posted manual sale reduces the in stock quantity of the product info
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductInfoInStockQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Five units are received at 100 and posted into the sale location.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 5, 100);
            receiveVm.ProcessCommand.Execute(true);
            // Product info is read by ProductID, with no location, after the receipt is posted, so
            // the before value already counts the 5 received.
            DOProductInfo infoB4Sale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(product.ProductID);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);
            // Posting, not saving, is what the test expects to take 2 units out of
            // InStockQuantity.
            vm.ProcessCommand.Execute(true);
            DOProductInfo infoAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(product.ProductID);

            //Assert
            Assert.AreEqual(infoB4Sale.InStockQuantity - 2, infoAfterSale.InStockQuantity);
        }

        /// <summary>
        /// Validate that a posted manual sale reduces the in stock quantity of the product balance
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductBalanceInStockQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            DOProductLocation productLocation = this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var prodInfo = this.Helper_AddProduct(prodCode, "USB novelty fan");
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 5, 100);
            receiveVm.ProcessCommand.Execute(true);
            // The per-location balance is read after the receipt, as the baseline for the
            // InStockQuantity change.
            DOProductBalance balB4Sale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Act
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 2, 150);
            // Posting 2 units is expected to lower the location's InStockQuantity by 2, a change
            // from the baseline rather than a fixed number.
            vm.ProcessCommand.Execute(true);
            DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(prodInfo.ProductID, productLocation.ProductLocationID);

            //Assert
            Assert.AreEqual(balB4Sale.InStockQuantity - 2, balAfterSale.InStockQuantity);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records the stock serial
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductStockSerialNotNull_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            // Purchase serial tracking is off and sale serial tracking is on, so a serial number
            // is supplied only on the sale side; the receipt below is processed with no responder
            // queued.
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // One unit is received, so the single serial entered below covers the whole sale.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            // The sale is 1 unit at rate 250, so one serial number matches the quantity.
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            // The responder is queued before SerialNumberCommand runs, because the dialog that
            // command opens is answered from the queue while Execute is running. Inside, the
            // lambda drives AddEditSerialNumbersVM as a user would and returns true as the dialog
            // result.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                // The manual serial text is set first; AddFromManualCommand adds that text, so the
                // order of these three steps matters.
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                // OKCommand confirms the entered serial list before the lambda returns true to the
                // dialog.
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            // Running SerialNumberCommand consumes the responder queued above, so the serial is on
            // the sale before it is processed.
            vm.SerialNumberCommand.Execute(true);
            // A second responder answers with true a dialog raised while ProcessCommand runs; it
            // must be queued before that command executes.
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            // The serial is looked up by its text and the ProductID. The assertion expects a
            // record to exist after posting, which the sale side created because the receipt
            // carried no serial.
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert
            Assert.IsNotNull(stockSerial);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers sets the stock serial status
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductStockSerialStatus_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            // Same setup as the previous test; here the stored SerialStatus is expected to be Sold
            // after posting.
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert
            Assert.AreEqual(ProductSerialStatus.Sold, stockSerial.SerialStatus);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records the product on the stock serial
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductStockSerialProductID_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            // The stored ProductIDRef should point back to the product the serial was sold under.
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert
            Assert.AreEqual(product.ProductID, stockSerial.ProductIDRef);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records the unit cost on the stock serial for latest price setting
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductStockSerialUnitCost_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            // Latest costing is set after the product is saved but before the receipt at 105. No
            // product cost fields are assigned in this test.
            TestBase.MainVM.CurrentApplicationSettingContext.Products_CostingType = ProductCostingType.UseLatestCost;
            TestBase.MainVM.CurrentClientHelper.ClientSecurity.SaveApplicationSettings(TestBase.MainVM.CurrentApplicationSettingContext);
            Mediator.Instance.NotifyColleagues<bool>(InfMessageTokens.AppSettingsChangedMessage, true);
            // The receipt cost of 105 is the value expected back as the serial's UnitCost.
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 105);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            // The expected UnitCost is 105, the cost of the only receipt, not the sale rate of
            // 250.
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);

            //Assert
            Assert.AreEqual(105, stockSerial.UnitCost);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers sets the last sold date to today
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductStockSerialLastSoldDate_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // Now is read after processing, and only the Date parts are compared below, so the
            // time of day does not affect the result.
            DateTime today = DateTime.Now;

            //Assert
            Assert.AreEqual(today.Date, stockSerial.LastSoldDate.Date);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records serial history
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductSerialHistoryNotNull_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // The history query spans from one day before now to one day after, a window that
            // contains the sale just posted.
            var historyList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(stockSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            //Assert
            Assert.IsNotNull(historyList, "No serial history recorded");
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records a single serial history entry
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductSerialHistoryCount_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            // The receipt carried no serial, so the sale is expected to be the only history entry
            // for this serial within the window.
            var historyList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(stockSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));

            //Assert
            Assert.AreEqual(1, historyList.Count);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records the serial movement type in the history
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductSerialHistorySerialMovementType_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            var historyList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(stockSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            // FirstOrDefault takes the only expected entry; null here would make reading
            // SerialMovementType below throw.
            var history = historyList.FirstOrDefault();

            //Assert
            Assert.AreEqual(ProductSerialMovement.Sold, history.SerialMovementType);
        }

        /// <summary>
        /// Validate that a posted manual sale of a product tracking sold serial numbers records a quantity of one in the history
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProductSerialHistoryQuantity_Valid()
        {
            //Arrange
            String saleLoc = "Auckland";
            String receiveLoc = "Christchurch";
            this.Helper_AddProductLocation(saleLoc);
            this.Helper_AddProductLocation(receiveLoc);
            String prodCode = "FAN001";
            var product = this.Helper_AddProduct(prodCode, "USB novelty fan");
            product.TrackPurchasedSerialNumbers = false;
            product.TrackSoldSerialNumbers = true;
            product = TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(product);
            var receiveVm = this.Helper_ReceiveProductSingleItem(prodCode, saleLoc, 1, 100);
            receiveVm.ProcessCommand.Execute(true);
            var vm = this.Helper_ManualSaleSingleItem(prodCode, saleLoc, 1, 250);
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditSerialNumbersVM.ManualSerialNumber = "TEST001";
                vm.AddEditSerialNumbersVM.AddFromManualCommand.Execute(true);
                vm.AddEditSerialNumbersVM.OKCommand.Execute(true);
                return true;
            });
            vm.SerialNumberCommand.Execute(true);
            testUIVservice.ShowDialogResultResponders.Enqueue(() => true);

            //Act
            vm.ProcessCommand.Execute(true);
            DOProductStockSerial stockSerial = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductStockSerialBySerialNumberAndProductID("TEST001", product.ProductID);
            var historyList = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSerialHistoryList(stockSerial.ProductStockSerialID, DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            // One unit was sold against one serial, so the history entry is expected to record
            // quantity 1.
            var history = historyList.FirstOrDefault();

            //Assert
            Assert.AreEqual(1, history.Quantity);
        }

        /// <summary>
        /// Validate that pressing Process again on a posted manual sale moves no more stock
        /// </summary>
        [TestMethod]
        public void ManualSalePostedProcessAgainProductBalanceInStockQuantity_Valid()
        {
            // This test creates only the sale location, and the receipt goes straight into it.
            DOProductLocation productLocation = this.Helper_AddProductLocation("Auckland");
            var product = this.Helper_AddProduct("KTL-200", "Kettle");
            // The receipt view model is built and processed in one expression, because nothing
            // later reads it: 16 units at 20.
            this.Helper_ReceiveProductSingleItem("KTL-200", "Auckland", 16, 20).ProcessCommand.Execute(true);

            var vm = this.Helper_ManualSaleSingleItem("KTL-200", "Auckland", 4, 35);
            // The first Process posts the sale of 4 units at 35.
            vm.ProcessCommand.Execute(true);
            // The same view model is processed a second time with no change in between.
            vm.ProcessCommand.Execute(true);
            DOProductBalance balAfterSale = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(product.ProductID, productLocation.ProductLocationID);

            // 16 − 4 = 12. If the second Process posted again, the location would show 16 − 8 = 8
            // instead.
            Assert.AreEqual(12, balAfterSale.InStockQuantity);
        }

        /// <summary>
        /// Validate that on a new database's settings a sale line is costed at the latest cost that posted receipts keep
        /// </summary>
        [TestMethod]
        public void ManualSaleSaveOnlyTransactionLineUnitCostDefaultSetting_Valid()
        {
            // No costing settings are changed in this test, so the sale is costed under whatever
            // the shared settings context currently holds.
            DOProductLocation productLocation = this.Helper_AddProductLocation("Auckland");
            this.Helper_AddProduct("KTL-200", "Kettle");
            // Two posted receipts, 10 units at 21.50 and then 6 units at 24.00, put 16 units at
            // two different costs in the location.
            this.Helper_ReceiveProductSingleItem("KTL-200", "Auckland", 10, 21.50).ProcessCommand.Execute(true);
            this.Helper_ReceiveProductSingleItem("KTL-200", "Auckland", 6, 24.00).ProcessCommand.Execute(true);

            // Three units are sold at 35 and only saved, so the cost comes from the saved line.
            this.Helper_ManualSaleSingleItem("KTL-200", "Auckland", 3, 35).SaveCommand.Execute(true);
            // The first saved transaction at the location is taken directly by index, and its
            // lines are read from TransactionLines rather than fetched by ID.
            var transaction = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductSavedTransactions(true, false, productLocation.ProductLocationID, true)[0];

            // The expected 24.00 is the cost of the later receipt. A weighted average would be (10
            // × 21.50 + 6 × 24.00) / 16 = 359 / 16 = 22.4375, so the assertion separates latest
            // cost from average cost.
            Assert.AreEqual(24.00, transaction.TransactionLines[0].Cost);
        }
    }
}
