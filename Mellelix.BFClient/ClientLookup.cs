/*
 * Reads lookup lists from the helper's store; the helper is its only state and is set once.
 */
using System.Collections.Generic;
using Mellelix.DataObjects;

namespace Mellelix.BFClient
{
    /// <summary>The lookup lists. Each area adds its own file.</summary>
    public partial class ClientLookup
    {
        private readonly ClientHelper helper;

        public ClientLookup(ClientHelper helper)
        {
            this.helper = helper;
        }

        /// <summary>
        /// Only the rows whose LookupType equals the given type, as a list.
        /// </summary>
        public List<DOLookupExternal> GetLookupExternals(LookupExternal lookupType)
        {
            return helper.Store.Query<DOLookupExternal>(x => x.LookupType == lookupType);
        }
    }
}
