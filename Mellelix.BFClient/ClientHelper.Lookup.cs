/*
 * Gives the helper its lookup lists, built on first use and kept.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientLookup clientLookup;

        public ClientLookup ClientLookup => clientLookup ?? (clientLookup = new ClientLookup(this));
    }
}
