/*
 * Edits one product location. It starts from a new, empty location, and SaveCommand passes that
 * location to the client products service.
 */
using System.Windows.Input;
using Cinch;
using Mellelix.CommonUtilities.Exceptions;
using Mellelix.DataObjects.Products;

namespace Mellelix.ViewModels
{
    /// <summary>Adds or edits a product location.</summary>
    public partial class AddEditProductLocationViewModel : InfEditableValidatingViewModelBase
    {
        public AddEditProductLocationViewModel()
        {
            // Starts with a blank location so the screen always binds to an object; a caller may
            // replace it before saving.
            CurrentProductLocation = new DOProductLocation();
            SaveCommand = new SimpleCommand(x => SaveProductLocation());
        }

        public DOProductLocation CurrentProductLocation { get; set; }

        public ICommand SaveCommand { get; }

        private void SaveProductLocation()
        {
            try
            {
                CurrentClientHelper.ClientProducts.SaveProductLocation(CurrentProductLocation);
            }
            catch (ValidationException ex)
            {
                // Only validation failures are caught and shown; the screen stays open, and any
                // other exception leaves the method.
                _messageBoxService.ShowError(ex.Message);
            }
        }
    }
}
