/*
 * Adds the country list to the lookups, read whole from the store the helper opened.
 */
using System.Collections.Generic;
using Mellelix.DataObjects.Common;

namespace Mellelix.BFClient
{
    public partial class ClientLookup
    {
        public List<DOCountry> GetCountries()
        {
            return helper.Store.Query<DOCountry>();
        }
    }
}
