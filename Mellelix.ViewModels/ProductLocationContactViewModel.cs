using Mellelix.DataObjects;

namespace Mellelix.ViewModels
{
    /// <summary>Edits one contact of a transaction: its charge-to or delivery contact.</summary>
    public partial class ProductLocationContactViewModel : InfEditableValidatingViewModelBase
    {
        public DOContactDetail ContactDetail { get; set; }
    }
}
