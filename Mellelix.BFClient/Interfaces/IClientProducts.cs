using System.Collections.Generic;
using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient.Interfaces
{
    /// <summary>The product master's rules, as other layers see them.</summary>
    public partial interface IClientProducts
    {
        DOProduct CreateProduct(bool persist);
        DOProduct GetProductByProductCode(string productCode);
        DOProduct GetProductByProductIDLite(int productID);
        DOProduct GetProductByProductIDFull(int productID);
        DOProduct SaveProduct(DOProduct product);
        List<DOProductBalance> GetProductBalances(DOProduct product);
        DOProductBalance GetProductBalanceByProductAndLocation(int productID, int productLocationID);
    }
}
