/*
 * Keeps a list of tax regions that is loaded when first needed, with a selection. The list is read
 * from the server on first access and again after it is set to null, as FinSetupViewModel does
 * when its tax regions tab opens. Deleting asks the user first, then removes the region on the
 * server and then from the list.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>Lists the tax regions; adds them through AddEditTaxRegionVM and deletes the selected one.</summary>
    public class ManageTaxRegionsViewModel : InfViewModelBase
    {
        private ObservableCollection<DOFinTaxRegion> taxRegions;

        public ManageTaxRegionsViewModel()
        {
            AddEditTaxRegionVM = new AddEditTaxRegionViewModel();
            DeleteCommand = new SimpleCommand(x => DeleteTaxRegion(), x => SelectedTaxRegion != null);
        }

        /// <summary>The regions as last read; setting null makes the next read load them again.</summary>
        public ObservableCollection<DOFinTaxRegion> TaxRegions
        {
            // The ?? assignment loads only while the field is null, so a list set from outside,
            // even an empty one, is kept and not reloaded.
            get { return taxRegions ?? (taxRegions = new ObservableCollection<DOFinTaxRegion>(CurrentClientHelper.ClientFinancial.GetTaxRegions())); }
            set
            {
                taxRegions = value;
                NotifyPropertyChanged(nameof(TaxRegions));
            }
        }

        public DOFinTaxRegion SelectedTaxRegion { get; set; }

        public AddEditTaxRegionViewModel AddEditTaxRegionVM { get; }

        public ICommand DeleteCommand { get; }

        private void DeleteTaxRegion()
        {
            // Any answer other than Yes, including closing the box, returns with nothing deleted.
            if (_messageBoxService.ShowYesNo("Are you sure you want to delete the tax region " + SelectedTaxRegion.TaxRegion + "?") != CustomDialogResults.Yes)
                return;
            // The server delete runs first, so if it throws, the region stays in the list and
            // stays selected.
            CurrentClientHelper.ClientFinancial.DeleteTaxRegion(SelectedTaxRegion);
            TaxRegions.Remove(SelectedTaxRegion);
            // With the selection cleared, DeleteCommand's can-execute check turns false until
            // another region is picked.
            SelectedTaxRegion = null;
        }
    }
}
