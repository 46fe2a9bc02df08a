/*
 * Gives the helper its customer rules, built on first use and then reused.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientCustomers clientCustomers;

        public ClientCustomers ClientCustomers => clientCustomers ?? (clientCustomers = new ClientCustomers(this));
    }
}
