/*
 * Tests creating product locations and the product balance records that pair a product with a
 * location. Each test creates data through the Helper_AddProduct and Helper_AddProductLocation
 * helpers, then reads it back through a client helper reached from a view model, either a new one
 * or TestBase.MainVM. The three balance tests vary the order of adding a product, adding a
 * location and re-saving the product, and each expects a balance row for that pair.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Mellelix.DataObjects.Products;

namespace Mellelix.Tests.Products_Tests
{
    [TestClass]
    public class ProductsLocations_Tests : ProductTestBase
    {
        /// <summary>
        /// An exception from the helper is swallowed, so the test passes whether an empty name
        /// throws or returns null. It fails only if a location object comes back.
        /// </summary>
        [TestMethod]
        public void CreateProductLocationWithNoName_Invalid()
        {
            DOProductLocation doProductLocation = null;
            try
            {
                doProductLocation = Helper_AddProductLocation(string.Empty);
            }
            catch
            {
                //Might not happen if we validate the name before we swallow it
            }

            Assert.IsNull(doProductLocation);
        }

        /// <summary>
        /// The product is added before the location exists, and a balance row for the pair is still
        /// expected.
        /// </summary>
        [TestMethod]
        public void ProductBalanceCreatedOnNewProductBeforeLocation_Valid()
        {
            //Client should have no products
            //Create product and product location
            DOProduct doProduct = Helper_AddProduct("FAN001", "USB novelty fan");
            DOProductLocation doProductLocation = Helper_AddProductLocation("Christchurch");

            // A new InfViewModelBase is built only to reach CurrentClientHelper for the lookup.
            InfViewModelBase infViewModel = new InfViewModelBase();

            DOProductBalance productBalance = infViewModel.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(doProduct.ProductID, doProductLocation.ProductLocationID);

            Assert.IsNotNull(productBalance, "Product Balance database entry not created");
        }

        /// <summary>
        /// This is the reverse order: the location exists first, and adding the product is expected
        /// to give a balance row for it.
        /// </summary>
        [TestMethod]
        public void ProductBalanceCreatedOnNewProductAfterLocation_Valid()
        {
            //Client should have no products
            //Create product and product location
            DOProductLocation doProductLocation = Helper_AddProductLocation("Christchurch");
            DOProduct doProduct = Helper_AddProduct("FAN001", "USB novelty fan");

            InfViewModelBase infViewModel = new InfViewModelBase();

            DOProductBalance productBalance = infViewModel.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(doProduct.ProductID, doProductLocation.ProductLocationID);

            Assert.IsNotNull(productBalance, "Product Balance database entry not created");
        }

        [TestMethod]
        public void ProductBalanceCreatedOnSaveProductNewLocation_Valid()
        {
            //Client should have no products
            //Create product and product location
            DOProduct doProduct = Helper_AddProduct("FAN001", "USB novelty fan");
            DOProductLocation doProductLocation = Helper_AddProductLocation("Christchurch");

            // The full product is reloaded by ID and saved again after the location exists. The
            // balance row for the new pair is expected to be present after that save.
            DOProduct doSaveProduct = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductByProductIDFull(doProduct.ProductID);
            TestBase.MainVM.CurrentClientHelper.ClientProducts.SaveProduct(doSaveProduct);

            DOProductBalance productBalance = TestBase.MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(doProduct.ProductID, doProductLocation.ProductLocationID);

            Assert.IsNotNull(productBalance, "Product Balance database entry not created");
        }

        [TestMethod]
        public void AddProductLocation()
        {
            //setup test data
            string locationName = "Auckland";
            Helper_AddProductLocation(locationName);

            //check if the location has been added in the database
            AddEditProductLocationViewModel locationVM = new AddEditProductLocationViewModel();
            // The view model is used only for its client helper; the location is found by its
            // description rather than by ID.
            DOProductLocation doLocation = locationVM.CurrentClientHelper.ClientProducts.GetProductLocationByDescription(locationName);

            Assert.IsNotNull(doLocation, "Product location not saved");
        }

        [TestMethod]
        public void AddMultipleProductLocations()
        {
            //setup test data
            string location1 = "Auckland";
            string location2 = "Wellington";
            string location3 = "Christchurch";

            Helper_AddProductLocation(location1);
            Helper_AddProductLocation(location2);
            Helper_AddProductLocation(location3);

            //check if the location has been added in the database
            InfViewModelBase infVM = new InfViewModelBase();
            // Each location is read back through one shared InfViewModelBase, looked up by the
            // name it was created with.
            DOProductLocation doLocation1 = infVM.CurrentClientHelper.ClientProducts.GetProductLocationByDescription(location1);
            DOProductLocation doLocation2 = infVM.CurrentClientHelper.ClientProducts.GetProductLocationByDescription(location2);
            DOProductLocation doLocation3 = infVM.CurrentClientHelper.ClientProducts.GetProductLocationByDescription(location3);

            Assert.IsNotNull(doLocation1, "Product location 1 not saved");
            Assert.IsNotNull(doLocation2, "Product location 2 not saved");
            Assert.IsNotNull(doLocation3, "Product location 3 not saved");

            // Besides being found, each location must return the same description it was created
            // with, so a lookup that returned the wrong row would fail here.
            Assert.AreEqual(location1, doLocation1.Description);
            Assert.AreEqual(location2, doLocation2.Description);
            Assert.AreEqual(location3, doLocation3.Description);
        }
    }
}
