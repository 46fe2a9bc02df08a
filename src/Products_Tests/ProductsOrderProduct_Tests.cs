/*
 * Checks that processing an order for one product at one location raises that product's on-order
 * balance there to one. Locations and the product are created through helpers inherited from
 * ProductTestBase, which also builds the order view model that is processed.
 */
using Mellelix.DataObjects.Products;
using Mellelix.Tests.Bases;
using Mellelix.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Mellelix.Tests.Products_Tests
{
	[TestClass]
	public class ProductsOrderProduct_Tests : ProductTestBase
	{
		#region Ordering
		[TestMethod, TestCategory("Products")]
		public void OrderPostedSingleItemTransactionAdded_Valid()
		{
			string productLocationDescription = "Auckland";
			var productLocationAuckland = Helper_AddProductLocation(productLocationDescription);
			Helper_AddProductLocation(productLocationDescription);

			var productCode1 = "FAN001";
			var product1 = Helper_AddProduct(productCode1, "USB novelty fan");

			var orderViewModel = Helper_OrderProductSingleItem(productCode1, productLocationDescription, product1);
			orderViewModel.ProcessCommand.Execute(true);

			// The balance is looked up with the location returned by the first add, not the second
			// one with the same description.
			var productBalance = MainVM.CurrentClientHelper.ClientProducts.GetProductBalanceByProductAndLocation(product1.ProductID, productLocationAuckland.ProductLocationID);

			// One unit is expected on order after the single-item order is processed.
			decimal expected = new decimal(1);
			Assert.AreEqual(productBalance.OnOrder, expected);
		}
		#endregion
	}
}
