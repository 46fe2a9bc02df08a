/*
 * Gives the helper its financial rules, built on first use and then reused.
 */
namespace Mellelix.BFClient
{
    public partial class ClientHelper
    {
        private ClientFinancial clientFinancial;

        public ClientFinancial ClientFinancial => clientFinancial ?? (clientFinancial = new ClientFinancial(this));
    }
}
