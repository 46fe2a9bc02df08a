using System.Collections.Generic;
using Cinch;
using Mellelix.DataObjects.Products;
using Mellelix.ViewModels;

namespace Mellelix.Tests.Bases
{
    /// <summary>What BuildNewProduct fills in on a new product.</summary>
    public enum ProductSpec
    {
        /// <summary>A unique code, a description and the defaults a saved product needs.</summary>
        Basic
    }

    public partial class CommonTestBase
    {
        /// <summary>Loads a product into the view model, a new stored draft when none is given, after applying the specs in order.</summary>
        protected void BuildNewProduct(AddEditProductViewModel vm, DOProduct product, List<ProductSpec> specs)
        {
            if (product == null)
                product = vm.CurrentClientHelper.ClientProducts.CreateProduct(true);
            foreach (ProductSpec spec in specs)
            {
                switch (spec)
                {
                    case ProductSpec.Basic:
                        product.ProductCode = "P" + product.ProductID.ToString("D6");
                        product.Description = "PRODUCT " + product.ProductCode;
                        break;
                }
            }
            vm.CurrentProduct = product;
        }

        protected DOProduct Helper_AddProduct(string productCode, string description)
        {
            return Helper_AddProduct(productCode, description, ProductKitsetType.None);
        }

        /// <summary>Adds a product through the product screen; null when the screen refuses it.</summary>
        protected DOProduct Helper_AddProduct(string productCode, string description, ProductKitsetType kitsetType)
        {
            AddEditProductViewModel vm = new AddEditProductViewModel();
            vm.CurrentViewMode = ViewMode.AddNew;
            DOProduct product = vm.CurrentClientHelper.ClientProducts.CreateProduct(true);
            product.IsKitset = kitsetType != ProductKitsetType.None;
            product.KitsetType = kitsetType;
            vm.CurrentProduct = product;
            vm.ProductCode.DataValue = productCode;
            vm.Description.DataValue = description;
            vm.SaveCommand.Execute(null);

            DOProduct saved = vm.CurrentClientHelper.ClientProducts.GetProductByProductIDLite(product.ProductID);
            return saved.IsDeleted ? null : saved;
        }

        /// <summary>Adds a location through the location screen; null when the screen refuses it.</summary>
        protected DOProductLocation Helper_AddProductLocation(string description)
        {
            AddEditProductLocationViewModel vm = new AddEditProductLocationViewModel();
            vm.CurrentProductLocation.Description = description;
            vm.SaveCommand.Execute(null);
            return vm.CurrentProductLocation.ProductLocationID == 0 ? null : vm.CurrentProductLocation;
        }

        /// <summary>The location with this name, added when there is none.</summary>
        protected DOProductLocation Helper_Get_ProductLocation(string description)
        {
            return MainVM.CurrentClientHelper.ClientProducts.GetProductLocationByDescription(description) ?? Helper_AddProductLocation(description);
        }
    }
}
