/*
 * Logs users in and reads or replaces contact details and the single settings row, each through
 * the helper's DataStore, which hands out copies that change nothing until they are saved back.
 */
using System.Linq;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Security;
using Mellelix.DataObjects.Staff;
using Mellelix.DataObjects.Transient;

namespace Mellelix.BFClient
{
    public partial class ClientSecurity
    {
        private readonly ClientHelper helper;

        public ClientSecurity(ClientHelper helper)
        {
            this.helper = helper;
        }

        /// <summary>The session of the user with this name and password, or null when they don't match a user.</summary>
        public UserSession Login(string username, string password)
        {
            // Only the username is trimmed, and a null password matches an empty one, so the
            // seeded "STAFF" user logs in with a null password. Two matching users make
            // SingleOrDefault throw.
            DOUser user = helper.Store.Query<DOUser>(x => x.Username == username.Trim() && x.Password == (password ?? string.Empty)).SingleOrDefault();
            if (user == null)
                return null;
            return new UserSession { User = user, StaffMember = helper.Store.Find<DOStaffMember>(user.StaffMemberID), HasModuleFinancials = user.HasModuleFinancials };
        }

        public DOContactDetail GetContactDetail(int contactDetailID)
        {
            return helper.Store.Find<DOContactDetail>(contactDetailID);
        }

        public DOApplicationSetting GetApplicationSettings()
        {
            // Single throws unless exactly one settings row exists; the seed stores one.
            return helper.Store.Query<DOApplicationSetting>().Single();
        }

        public DOApplicationSetting SaveApplicationSettings(DOApplicationSetting settings)
        {
            return helper.Store.Update(settings);
        }
    }
}
