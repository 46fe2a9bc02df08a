using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient
{
    /// <summary>Kitsets: the components a kitset product is made of.</summary>
    public partial class ClientProducts
    {
        /// <summary>The kitset's own components (a component that is a kitset is not broken down), each with its product loaded.</summary>
        public List<DOProductComponent> GetProductComponentsByProductID(bool includeDeletedProducts, int productID)
        {
            List<DOProductComponent> components = helper.Store.Query<DOProductComponent>(x => x.ProductID == productID);
            components.ForEach(x => x.ComponentObject = GetProductByProductIDLite(x.ComponentProductID));
            return components.Where(x => includeDeletedProducts || !x.ComponentObject.IsDeleted).ToList();
        }

        /// <summary>Stores the kitset's components in place of those it had.</summary>
        public void SaveProductComponents(int productID, IEnumerable<DOProductComponent> components)
        {
            List<DOProductComponent> kept = components.ToList();
            foreach (DOProductComponent stored in helper.Store.Query<DOProductComponent>(x => x.ProductID == productID))
                if (!kept.Any(x => x.ProductComponentID == stored.ProductComponentID))
                    helper.Store.Delete(stored);
            foreach (DOProductComponent component in kept)
            {
                component.ProductID = productID;
                component.ComponentProductID = component.ComponentObject.ProductID;
                DOProductComponent row = (DOProductComponent)component.Clone();
                row.ComponentObject = null;
                component.ProductComponentID = helper.Store.Save(row).ProductComponentID;
            }
        }
    }
}
