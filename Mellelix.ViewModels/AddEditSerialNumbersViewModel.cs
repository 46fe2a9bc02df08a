/*
 * Keeps a list of serial numbers. Each run of the add command appends the typed text unless it is
 * blank or already in the list, and OK asks the view to close with a true result.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>The serial numbers dialog of one transaction line.</summary>
    public partial class AddEditSerialNumbersViewModel : InfEditableValidatingViewModelBase
    {
        public AddEditSerialNumbersViewModel()
        {
            AddFromManualCommand = new SimpleCommand(x => AddFromManual());
            OKCommand = new SimpleCommand(x => RaiseCloseRequest(true));
        }

        public ObservableCollection<string> SerialNumbers { get; } = new ObservableCollection<string>();

        public string ManualSerialNumber { get; set; }

        public ICommand AddFromManualCommand { get; }

        public ICommand OKCommand { get; }

        /// <summary>Adds the typed serial number, once.</summary>
        private void AddFromManual()
        {
            // String equality here is exact, so "ab", "AB" and " ab" each count as different
            // numbers.
            if (!String.IsNullOrWhiteSpace(ManualSerialNumber) && !SerialNumbers.Contains(ManualSerialNumber))
                SerialNumbers.Add(ManualSerialNumber);
        }
    }
}
