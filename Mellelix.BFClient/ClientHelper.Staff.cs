/*
 * Gives the helper its staff rules, built on first use and kept.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientStaff clientStaff;

        public ClientStaff ClientStaff => clientStaff ?? (clientStaff = new ClientStaff(this));
    }
}
