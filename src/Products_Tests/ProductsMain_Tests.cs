/*
 * MSTest tests for creating and editing products. Most tests fill an AddEditProductViewModel
 * through BuildNewProduct, set it to AddNew mode, run SaveCommand and read the product back by its
 * code through the client products helper. Others call the Helper_AddProduct / SaveProduct path
 * directly and compare stored fields or product counts. The promotion tests queue a dialog
 * responder on testUIVservice before running AddPromoCodeCommand, because that command's dialog is
 * answered by the queued delegate. Several tests reuse the same product codes ("FAN001",
 * "NotesTest"), so each one depends on the state that the inherited Initialize leaves for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.DataObjects;
using Mellelix.CommonUtilities;
using Mellelix.ViewModels;
using Cinch;
using Mellelix.Tests.Bases;
using Mellelix.DataObjects.Products;

namespace Mellelix.Tests.Products_Tests
{
    /// <summary>
    /// MainVM, testUIVservice and the Helper_ and BuildNewProduct helpers used below come from
    /// ProductTestBase.
    /// </summary>
    [TestClass]
    public class ProductsMain_Tests
        : ProductTestBase
    {
        [TestInitialize]
        public override void Initialize()
        {
            // Only forwards to the base setup, so each test starts from whatever state
            // ProductTestBase.Initialize prepares.
            base.Initialize();
        }

        [TestMethod]
        [TestCategory("Products")]
        public void CreateNewProduct_Valid()
        {
            // A location named "Dummy" is added before the product is created, so CreateProduct
            // runs with at least one location present.
            Helper_AddProductLocation("Dummy");

            // The test treats a non-null return from CreateProduct(true) as proof that the product
            // was persisted.
            DOProduct product = 
                MainVM.CurrentClientHelper.ClientProducts.CreateProduct(true);

            Assert.IsNotNull(product, "Product was not persisted.");
        }

        [TestMethod]
        [TestCategory("Products")]
        public void AddNewProduct_Valid_Basic()
        {
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // Basic is the only spec requested, so BuildNewProduct fills just the basic product
            // fields.
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);

            // The mode is set after the build so that SaveCommand runs as an insert of a new
            // product.
            vm.CurrentViewMode = ViewMode.AddNew;
            vm.SaveCommand.Execute(true);

            // The lookup uses the code held by the view model; a null result means nothing was
            // stored under that code.
            DOProduct product =
                vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(vm.CurrentProduct.ProductCode);

            Assert.IsNotNull(product, "Product was not saved.");
        }

        [TestMethod]
        [TestCategory("Products")]
        public void AddNewProduct_Valid_WithPromos()
        {
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);

            vm.CurrentViewMode = ViewMode.AddNew;
            vm.SelectedPricingLevel = vm.PricingLevels.FirstOrDefault();

            // Must be queued before AddPromoCodeCommand runs: the dialog that command shows is
            // answered by this delegate. It sets quantity 1 at price 100, saves the promo view
            // model and returns true as the dialog result.
            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditPromoCodeVM.CurrentPromo.Quantity = 1;
                vm.AddEditPromoCodeVM.CurrentPromo.Price = 100;

                vm.AddEditPromoCodeVM.SaveCommand.Execute(true);
                return true;

            });

            vm.AddPromoCodeCommand.Execute(true);
            // Checks that the promotion reached the pricing level before the product itself is
            // saved.
            if (!vm.SelectedPricingLevel.HasPricingPromotions)
            {
                Assert.Fail("Pricing Promotion was not saved.");
            }

            vm.SaveCommand.Execute(true);

            DOProduct product =
                vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(vm.CurrentProduct.ProductCode);

            Assert.IsNotNull(product, "Product was not saved.");
        }

        [TestMethod]
        [TestCategory("Products")]
        public void UpdatePromotionalDates_Valid_All()
        {
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);

            // Read before any product is built. The later call to First() needs at least one
            // ProductPromosUsed lookup, or it throws InvalidOperationException.
            List<DOLookupExternal> promosUsed = vm.CurrentClientHelper.ClientLookup.GetLookupExternals(LookupExternal.ProductPromosUsed);

            BuildNewProduct(vm, null, specs);

            vm.CurrentViewMode = ViewMode.AddNew;
            // Gives the first product a fixed code, "ABC", so that it differs from the second
            // product's "XYZ".
            vm.ProductCode.DataValue = "ABC";
            vm.CurrentProduct.IsDeleted = false;

            // The barcode is tied to the current product's ID and saved separately from the
            // product.
            DOProductBarcode barcode = 
                vm.CurrentClientHelper.ClientProducts.CreateBarcode(vm.CurrentProduct.ProductID);
            barcode.Barcode = "EEE";
            vm.CurrentClientHelper.ClientProducts.SaveBarcode(barcode);


            vm.SelectedPricingLevel = vm.PricingLevels.FirstOrDefault();

            int plevelid = vm.SelectedPricingLevel.PricingLevelID;
            int pid = vm.CurrentProduct.ProductID;

            testUIVservice.ShowDialogResultResponders.Enqueue(() =>
            {
                vm.AddEditPromoCodeVM.CurrentPromo.Quantity = 1;
                vm.AddEditPromoCodeVM.CurrentPromo.Price = 100;
                // The promotion starts with a range from the minimum date to today. The date
                // update below is expected to move its end date.
                vm.AddEditPromoCodeVM.CurrentPromo.DateFrom = GlobalConstants.MinimumDate;
                vm.AddEditPromoCodeVM.CurrentPromo.DateTo = DateTime.Now.Date;

                vm.AddEditPromoCodeVM.SaveCommand.Execute(true);
                return true;

            });

            vm.AddPromoCodeCommand.Execute(true);
            if (!vm.SelectedPricingLevel.HasPricingPromotions)
            {
                Assert.Fail("Pricing Promotion was not saved.");
            }

            // Saves the first product together with its promotion before the view model is reused.
            vm.SaveCommand.Execute(true);

            // add second product

            BuildNewProduct(vm, null, specs);

            // The second product goes through the same build, AddNew and save path, under code
            // "XYZ".
            vm.CurrentViewMode = ViewMode.AddNew;
            vm.ProductCode.DataValue = "XYZ";
            vm.CurrentProduct.IsDeleted = false;

            vm.SaveCommand.Execute(true);

            if (vm.IsValid)
            {
                this.MainVM.CurrentClientHelper.ClientProducts.UpdatePromotionalDates(
                    "",
                    "ZZZZZZZZZZZZZZZ",
                    "",
                    "ZZZZZZZZZZZZZZZ",
                    "",
                    "ZZZZZZZZZZZZZZZ",
                    "",
                    "ZZZZZZZZZZZZZZZ",
                    GlobalConstants.MinimumDate,
                    DateTime.Now,
                    GlobalConstants.MinimumDate,
                    DateTime.Now,
                    0,
                    promosUsed.First().LookupID,
                    false,
                    GlobalConstants.MinimumDate,
                    DateTime.Now.AddDays(3));

                List<DOProductPricingPromo> pricingPromos = this.MainVM.CurrentClientHelper.ClientProducts.
                    GetProductPricingPromosByEntityID(plevelid, pid, ProductPricingLevelType.PricingLevel, false, false);

                if (pricingPromos.Count == 0)
                {
                    Assert.Fail("No product pricing promotions were found.");
                }

                // Sorting ascending by UpdatedDate and taking the last element picks the most
                // recently updated promotion.
                DateTime toDate = pricingPromos.OrderBy(x => x.UpdatedDate).LastOrDefault().DateTo;

                // Only the date parts are compared, so the time of day does not matter. For
                // example, a run on the 10th expects a DateTo of the 13th.
                if (toDate.Date != DateTime.Now.Date.AddDays(3))
                {
                    Assert.Fail("Promotional dates were not updated");
                }
            }
            else
            {
                Assert.Fail("View model is not valid.");
            }
        }

        [TestMethod]
        public void SaveInternalNotes_Valid()
        {
            // The same text is used by all the notes tests; each test checks a different notes
            // field.
            string notes = "This is the big cheese talking live on radio 74.3";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            // "NotesTest" is also the code used by the edit tests, which look the product up by
            // it.
            vm.ProductCode.DataValue = "NotesTest";
            vm.Description.DataValue = "Notes Test Product";

            vm.InternalNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);
            DOProduct product =
                vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(vm.CurrentProduct.ProductCode);

            // Compares against the product read back from storage, not against the view model's
            // own field.
            Assert.AreEqual(notes, product.InternalNotes);
        }

        [TestMethod]
        public void SavePublicNotes_Valid()
        {
            // Same flow as the internal notes test, applied to PublicNotes.
            string notes = "This is the big cheese talking live on radio 74.3";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            vm.ProductCode.DataValue = "NotesTest";
            vm.Description.DataValue = "Notes Test Product";

            vm.PublicNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);
            DOProduct product =
                vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(vm.CurrentProduct.ProductCode);

            Assert.AreEqual(notes, product.PublicNotes);
        }

        [TestMethod]
        public void SavePromptNotes_Valid()
        {
            // Same flow again, applied to PromptNotes.
            string notes = "This is the big cheese talking live on radio 74.3";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            vm.ProductCode.DataValue = "NotesTest";
            vm.Description.DataValue = "Notes Test Product";

            vm.PromptNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);
            DOProduct product =
                vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(vm.CurrentProduct.ProductCode);

            Assert.AreEqual(notes, product.PromptNotes);
        }

        [TestMethod]
        public void EditInternalNotes_Valid()
        {
            string notes = "This is the big cheese talking live on radio 74.3";
            string newNotes = "Squeaky clean cheese for this mouse.";
            string productCode = "NotesTest";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            vm.ProductCode.DataValue = productCode;
            vm.Description.DataValue = "Notes Test Product";

            vm.InternalNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);

            // A fresh view model is created so the edit starts from the stored product, not from
            // the state left by the first save.
            vm = new AddEditProductViewModel();
            // The test expects a save in View mode to write the change back to the existing
            // product.
            vm.CurrentViewMode = ViewMode.View;
            // The product is loaded by code, which only works if the first save stored it under
            // "NotesTest".
            vm.CurrentProduct = vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            vm.InternalNotes.DataValue = newNotes;

            vm.SaveCommand.Execute(true);

            DOProduct product =
    vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            // Passes only if the second save overwrote the first notes text.
            Assert.AreEqual(newNotes, product.InternalNotes);
        }

        [TestMethod]
        public void EditPublicNotes_Valid()
        {
            string notes = "This is the big cheese talking live on radio 74.3";
            string newNotes = "Squeaky clean cheese for this mouse.";
            string productCode = "NotesTest";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            vm.ProductCode.DataValue = productCode;
            vm.Description.DataValue = "Notes Test Product";

            vm.PublicNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);

            // A fresh view model again, so the public notes edit starts from the stored product.
            vm = new AddEditProductViewModel();
            vm.CurrentViewMode = ViewMode.View;
            vm.CurrentProduct = vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            vm.PublicNotes.DataValue = newNotes;

            vm.SaveCommand.Execute(true);

            DOProduct product =
    vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            Assert.AreEqual(newNotes, product.PublicNotes);
        }

        [TestMethod]
        public void EditPromptNotes_Valid()
        {
            string notes = "This is the big cheese talking live on radio 74.3";
            string newNotes = "Squeaky clean cheese for this mouse.";
            string productCode = "NotesTest";
            AddEditProductViewModel vm = new AddEditProductViewModel();
            List<ProductSpec> specs = new List<ProductSpec>();

            // add the first product;
            specs.Add(ProductSpec.Basic);
            BuildNewProduct(vm, null, specs);
            vm.ProductCode.DataValue = productCode;
            vm.Description.DataValue = "Notes Test Product";

            vm.PromptNotes.DataValue = notes;

            vm.CurrentViewMode = ViewMode.AddNew;

            vm.SaveCommand.Execute(true);

            // Same reload and edit flow, for PromptNotes.
            vm = new AddEditProductViewModel();
            vm.CurrentViewMode = ViewMode.View;
            vm.CurrentProduct = vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            vm.PromptNotes.DataValue = newNotes;

            vm.SaveCommand.Execute(true);

            DOProduct product =
    vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            Assert.AreEqual(newNotes, product.PromptNotes);
        }

        [TestCategory("Products")]
        [TestMethod]
        public void ProductInfoCreatedOnNewProduct_Valid()
        {
            // Create Product
            DOProduct newProduct = Helper_AddProduct("FAN001", "USB novelty fan");

            // Created only to reach CurrentClientHelper.
            InfViewModelBase vm = new InfViewModelBase();

            // The test expects a product info record to exist as soon as Helper_AddProduct has
            // created the product.
            DOProductInfo pInfo = vm.CurrentClientHelper.ClientProducts.GetProductInfoByProductID(newProduct.ProductID);

            Assert.IsNotNull(pInfo, "Product Info database entry not created");

        }

        [TestMethod]
        public void CreateProductWithNoProductCode_Invalid()
        {
            // Create Product
            DOProduct newProduct = null;

            // Any exception is swallowed, so the test passes whether the helper throws or returns
            // null. Only a returned non-null product fails it.
            try
            {
                newProduct = Helper_AddProduct(String.Empty, "USB novelty fan");
            }
            catch { }

            Assert.IsNull(newProduct);
        }

        [TestMethod]
        public void CreateProductWithDuplicateProductCode_Invalid()
        {
            int productCount_Before = 0;
            int productCount_After = 0;

            // Exceptions inside the block are swallowed, and any count not yet assigned stays 0.
            try
            {
                InfViewModelBase vm = new InfViewModelBase();
                Helper_AddProduct("FAN001", "USB novelty fan");
                productCount_Before = vm.CurrentClientHelper.ClientProducts.GetProductsCount(true, false);
                Helper_AddProduct("FAN001", "USB novelty fan");
                productCount_After = vm.CurrentClientHelper.ClientProducts.GetProductsCount(true, false);
            }
            catch { }

            Assert.AreNotEqual(0, productCount_Before, "The first FAN001 was not stored.");
            Assert.AreEqual(productCount_Before, productCount_After);
        }

        [TestMethod]
        public void CreateProductWithDuplicateProductDescription_Valid()
        {
            int productCount_Before = 0;
            int productCount_After = 0;

            try
            {
                InfViewModelBase vm = new InfViewModelBase();
                Helper_AddProduct("FAN001", "USB novelty fan");
                productCount_Before = vm.CurrentClientHelper.ClientProducts.GetProductsCount(true, false);
                Helper_AddProduct("FAN002", "USB novelty fan");
                productCount_After = vm.CurrentClientHelper.ClientProducts.GetProductsCount(true, false);
            }
            catch { }

            // For example, a count of 1 before requires 2 after. If an exception left both counts
            // at 0, 0 + 1 ≠ 0 and the test fails.
            Assert.AreEqual(productCount_Before + 1, productCount_After);
        }

        [TestMethod]
        public void SaveProductTrackSoldSerialNumbers_Valid()
        {
            DOProduct testProduct = null;
            DOProduct productResult = null;
            string productCode = "FAN001";

            try
            {
                InfViewModelBase vm = new InfViewModelBase();
                testProduct = Helper_AddProduct(productCode, "USB novelty fan");
                // The flag is set on the object the helper returned, then saved and reloaded by
                // code, so the assertion reads the stored value.
                testProduct.TrackSoldSerialNumbers = true;
                vm.CurrentClientHelper.ClientProducts.SaveProduct(testProduct);
                productResult = vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            }
            catch { }

            // If anything in the block threw, productResult is still null and this line fails with
            // a NullReferenceException.
            Assert.AreEqual(true, productResult.TrackSoldSerialNumbers);
        }

        [TestMethod]
        public void SaveProductTrackPurchasedSerialNumbers_Valid()
        {
            DOProduct testProduct = null;
            DOProduct productResult = null;
            string productCode = "FAN001";

            try
            {
                InfViewModelBase vm = new InfViewModelBase();
                testProduct = Helper_AddProduct(productCode, "USB novelty fan");
                // Same save and reload pattern as the sold serial numbers test, for the purchased
                // flag.
                testProduct.TrackPurchasedSerialNumbers = true;
                vm.CurrentClientHelper.ClientProducts.SaveProduct(testProduct);
                productResult = vm.CurrentClientHelper.ClientProducts.GetProductByProductCode(productCode);

            }
            catch { }

            Assert.AreEqual(true, productResult.TrackPurchasedSerialNumbers);
        }

        [TestMethod]
        public void SaveSettingAllowMultipleQuantitiesPerSerial_Valid()
        {
            DOProduct testProduct = null;
            DOProduct productResult = null;

            testProduct = Helper_AddProduct("FAN001", "USB novelty fan");
            testProduct.AllowMultipleQtySerialNum = true;
            // Unlike the two tests above, this checks the object SaveProduct returns instead of
            // re-reading the product. It has no try/catch, so any exception fails the test
            // directly.
            productResult = MainVM.CurrentClientHelper.ClientProducts.SaveProduct(testProduct);

            Assert.AreEqual(true, productResult.AllowMultipleQtySerialNum);
        }
    }
}
