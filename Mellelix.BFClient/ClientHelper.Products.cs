/*
 * Gives the helper its product rules, built on first use and then reused.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientProducts clientProducts;

        public ClientProducts ClientProducts => clientProducts ?? (clientProducts = new ClientProducts(this));
    }
}
