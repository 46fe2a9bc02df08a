/*
 * Edits the application settings, and the tax groups and regions through ManageTaxGroupsVM and its
 * ManageTaxRegionsVM, with one save command that writes both. Switching to the tax regions tab
 * clears the regions view model's list so that the list is read again from the server on its next
 * access.
 */
using System.Windows.Input;
using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>The financial setup: the settings, and the tax groups and regions on their own tab.</summary>
    public class FinSetupViewModel : InfEditableValidatingViewModelBase
    {
        public enum FinSettingTabs
        {
            General,
            TaxRegions
        }

        private FinSettingTabs finSettingTab;

        public FinSetupViewModel()
        {
            ManageTaxGroupsVM = new ManageTaxGroupsViewModel();
            SaveCommand = new SimpleCommand(x => Save());
        }

        /// <summary>The tab shown; opening the tax regions tab loads the regions again.</summary>
        public FinSettingTabs FinSettingTab
        {
            get { return finSettingTab; }
            set
            {
                finSettingTab = value;
                // Setting TaxRegions to null loads nothing itself; the next read of TaxRegions
                // does, so the tab shows the regions as they are stored now rather than as first
                // read.
                if (value == FinSettingTabs.TaxRegions)
                    ManageTaxGroupsVM.ManageTaxRegionsVM.TaxRegions = null;
                NotifyPropertyChanged(nameof(FinSettingTab));
            }
        }

        public ManageTaxGroupsViewModel ManageTaxGroupsVM { get; }

        public ICommand SaveCommand { get; }

        private void Save()
        {
            // The settings are saved every time, but the tax group only when one is selected, so
            // with no selection only the settings are written.
            CurrentClientHelper.ClientSecurity.SaveApplicationSettings(CurrentApplicationSettingContext);
            if (ManageTaxGroupsVM.SelectedTaxGroup != null)
                CurrentClientHelper.ClientFinancial.SaveTaxGroup(ManageTaxGroupsVM.SelectedTaxGroup);
        }
    }
}
