/*
 * Lists staff members as ID and display-name pairs, looking up each member's contact detail when
 * names are wanted and sorting by that name when asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellelix.DataObjects;
using Mellelix.DataObjects.Staff;

namespace Mellelix.BFClient
{
    public partial class ClientStaff
    {
        private readonly ClientHelper helper;

        public ClientStaff(ClientHelper helper)
        {
            this.helper = helper;
        }

        /// <summary>Every staff member, named from the contact detail when asked, sorted by name when asked.</summary>
        public IEnumerable<DOStaffMemberSearchResult> SearchStaffMembers(bool withNames, bool sortByName)
        {
            // With names on, each member costs one more Find, and a missing contact detail gives
            // an empty name.
            List<DOStaffMemberSearchResult> results = helper.Store.Query<DOStaffMember>().Select(x => new DOStaffMemberSearchResult
            {
                StaffMemberID = x.StaffMemberID,
                Name = withNames ? FullName(helper.Store.Find<DOContactDetail>(x.ContactDetailID)) : null
            }).ToList();
            return sortByName ? results.OrderBy(x => x.Name).ToList() : results;
        }

        private static string FullName(DOContactDetail contact)
        {
            // Trim drops the space when a part is empty: "Ann" with a null last name gives "Ann".
            return contact == null ? String.Empty : (contact.FirstName + " " + contact.LastName).Trim();
        }
    }
}
