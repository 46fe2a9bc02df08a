/*
 * Holds a date to edit and closes with a true result only when that date falls on or after the
 * minimum day. Otherwise OK shows the minimum date and the dialog stays open.
 */
using System;
using System.Windows.Input;
using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>Asks for a date that is not before a minimum date (the close-off date of a bank statement).</summary>
    public class EnterDateViewModel : InfEditableValidatingViewModelBase
    {
        public EnterDateViewModel(DateTime value, DateTime minimumDate)
        {
            Value = new DataWrapper<DateTime>(value);
            MinimumDate = minimumDate;
            OKCommand = new SimpleCommand(x => OK());
        }

        public DataWrapper<DateTime> Value { get; }

        public DateTime MinimumDate { get; }

        public bool CanClose
        {
            // Only calendar days are compared: 09:00 on the minimum day passes even when the
            // minimum is 17:00 that day.
            get { return Value.DataValue.Date >= MinimumDate.Date; }
        }

        public ICommand OKCommand { get; }

        private void OK()
        {
            if (CanClose)
                RaiseCloseRequest(true);
            else
                _messageBoxService.ShowError("The date can't be before " + MinimumDate.ToShortDateString() + ".");
        }
    }
}
