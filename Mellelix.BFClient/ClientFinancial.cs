using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects.Financials;

namespace Mellelix.BFClient
{
    /// <summary>The financial rules: GL accounts, tax, journals, banking, currencies. Each area adds its own file.</summary>
    public partial class ClientFinancial
    {
        private readonly ClientHelper helper;

        public ClientFinancial(ClientHelper helper)
        {
            this.helper = helper;
        }

        public DOFinAccountGL GetGLAccountByCode(string code)
        {
            return helper.Store.Query<DOFinAccountGL>(x => x.AccountCode == code).SingleOrDefault();
        }

        public List<DOFinAccountGL> GetGLAccounts()
        {
            return helper.Store.Query<DOFinAccountGL>();
        }
    }
}
