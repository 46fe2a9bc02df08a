/*
 * Builds the reference rows a DataStore starts with, which ResetAll restores after clearing every
 * table; each area adds its rows through its own partial method.
 */
using Mellelix.DataObjects;
using Mellelix.DataObjects.Admin;
using Mellelix.DataObjects.Security;
using Mellelix.DataObjects.Staff;

namespace Mellelix.BFProxy
{
    /// <summary>The reference rows a database holds when it is opened or reset. Each area fills its own.</summary>
    public static partial class Seed
    {
        public static void Fill(DataStore db)
        {
            FillSecurity(db);
            FillSettings(db);
            FillFinancials(db);
            FillProducts(db);
            FillCustomers(db);
            FillFixedAssets(db);
            FillTaxRegions(db);
        }

        /// <summary>
        /// A partial method with no body anywhere is dropped together with its call, so Fill skips
        /// that area without error.
        /// </summary>
        static partial void FillFinancials(DataStore db);
        static partial void FillProducts(DataStore db);
        static partial void FillCustomers(DataStore db);
        static partial void FillFixedAssets(DataStore db);
        static partial void FillTaxRegions(DataStore db);

        private static void FillSecurity(DataStore db)
        {
            // Insert writes the new key into the row it returns, which is how the staff member
            // gets contact 1 and the user gets staff 1 on an empty store.
            DOContactDetail contact = db.Insert(new DOContactDetail { FirstName = "Staff", LastName = "Member" });
            DOStaffMember staff = db.Insert(new DOStaffMember { ContactDetailID = contact.ContactDetailID });
            db.Insert(new DOUser { Username = "STAFF", Password = string.Empty, StaffMemberID = staff.StaffMemberID, HasModuleFinancials = true });
        }

        private static void FillSettings(DataStore db)
        {
            db.Insert(new DOApplicationSetting());
        }
    }
}
