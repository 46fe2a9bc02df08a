/*
 * Holds the customer that the add-or-edit customer screen works on, as a plain property.
 */
using Mellelix.DataObjects.Customers;

namespace Mellelix.ViewModels
{
    /// <summary>Adds or edits a customer.</summary>
    public partial class AddEditCustomerViewModel : InfEditableValidatingViewModelBase
    {
        public DOCustomer CurrentCustomer { get; set; }
    }
}
