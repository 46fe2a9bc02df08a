using Mellelix.DataObjects;

namespace Mellelix.BFClient
{
    public partial class ClientSecurity
    {
        /// <summary>A new, unsaved contact detail.</summary>
        public DOContactDetail CreateContactDetail()
        {
            return new DOContactDetail();
        }

        /// <summary>Stores the contact detail (new or existing); a new one gets its ContactDetailID.</summary>
        public DOContactDetail SaveContactDetail(DOContactDetail contactDetail)
        {
            return helper.Store.Save(contactDetail);
        }
    }
}
