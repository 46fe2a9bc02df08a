using Mellelix.DataObjects.Products;

namespace Mellelix.BFClient.Interfaces
{
    /// <summary>The product master's rules, as other layers see them.</summary>
    public partial interface IClientProducts
    {
        DOProduct CreateProduct(bool persist);
    }
}
