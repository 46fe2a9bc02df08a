using System.Windows.Input;
using Cinch;
using Mellelix.DataObjects.Financials;

namespace Mellelix.ViewModels
{
    /// <summary>The tax groups of the financial setup: gives the selected group the region selected in ManageTaxRegionsVM.</summary>
    public class ManageTaxGroupsViewModel : InfViewModelBase
    {
        public ManageTaxGroupsViewModel()
        {
            ManageTaxRegionsVM = new ManageTaxRegionsViewModel();
            SelectTaxRegionCommand = new SimpleCommand(x => SelectedTaxGroup.TaxRegionID = ManageTaxRegionsVM.SelectedTaxRegion.TaxRegionID,
                x => SelectedTaxGroup != null && ManageTaxRegionsVM.SelectedTaxRegion != null);
        }

        public ManageTaxRegionsViewModel ManageTaxRegionsVM { get; }

        public DOFinTaxGroup SelectedTaxGroup { get; set; }

        public ICommand SelectTaxRegionCommand { get; }
    }
}
