using Microsoft.VisualStudio.TestTools.UnitTesting;
using Mellelix.BFClient.Interfaces;
using Mellelix.BFProxy;
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;

namespace Mellelix.Tests
{
    /// <summary>
    ///This is a test class for IBFClientProductsTest and is intended
    ///to contain all IBFClientProductsTest Unit Tests
    ///</summary>
    [TestClass()]
    public class IBFProductsTest : TestBase
    {
        /// <summary>
        /// MSTest sets this context on each test instance.
        /// </summary>
        private TestContext testContextInstance;

        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        /// <summary>
        ///A test for CreateProduct
        ///</summary>
        [TestMethod()]
        public void CreateProductTest()
        {
            // Creates a product through the client products service for the current session.
            IClientProducts target = SessionObject.CurrentClientHelper.ClientProducts;
            bool persist = true;
            DOProduct actual;
            actual = target.CreateProduct(persist);
            // Assert fails when the product is null, so the ProductID check below never reads a
            // null product.
            if (actual == null) Assert.IsNotNull(actual, "Product was not created properly");
            if (actual.ProductID == 0) Assert.AreNotEqual(0, actual.ProductID);
            // A product created through this call is expected to be saved with IsDeleted set to
            // true.
            Assert.AreEqual(true, actual.IsDeleted, "Product was persisted, but not marked as deleted.");
        }
    }
}
