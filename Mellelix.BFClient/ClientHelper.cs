using Mellelix.BFProxy;

namespace Mellelix.BFClient
{
    /// <summary>The business rules of one database, reached through one ClientXxx object per area.</summary>
    public partial class ClientHelper
    {
        public ClientHelper(string database)
        {
            Store = DataStore.Open(database);
            ClientSecurity = new ClientSecurity(this);
        }

        public DataStore Store { get; }

        public ClientSecurity ClientSecurity { get; }
    }
}
