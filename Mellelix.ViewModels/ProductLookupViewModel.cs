using System;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>The product lookup dialog.</summary>
    public class ProductLookupViewModel : InfViewModelBase
    {
        public ProductLookupViewModel()
        {
            EntityLookup = new EntityLookupViewModel<DOProduct>(x => CurrentClientHelper.ClientProducts.GetProductByProductCode(x));
        }

        public EntityLookupViewModel<DOProduct> EntityLookup { get; }
    }

    /// <summary>Finds one entity by its code.</summary>
    public class EntityLookupViewModel<T> : InfViewModelBase where T : class
    {
        private readonly Func<string, T> findByCode;

        public EntityLookupViewModel(Func<string, T> findByCode)
        {
            this.findByCode = findByCode;
        }

        public T SelectedEntity { get; private set; }

        /// <summary>Looks the code up; the entity found (or null) becomes the selection.</summary>
        public bool VerifyEntityCode(string code)
        {
            SelectedEntity = findByCode(code);
            return SelectedEntity != null;
        }
    }
}
