/*
 * Asks the user to confirm the revaluation date, today by default, and then has the financial
 * client revalue at that date.
 */
using System;
using System.Windows.Input;
using Cinch;

namespace Mellelix.ViewModels
{
    /// <summary>Revalues the foreign-currency bank accounts at the rates of a date.</summary>
    public class FinForeignCurrencyRevaluationViewModel : InfEditableValidatingViewModelBase
    {
        public FinForeignCurrencyRevaluationViewModel()
        {
            PerformRevaluationCommand = new SimpleCommand(x => PerformRevaluation());
        }

        /// <summary>
        /// Today at midnight, with no time of day.
        /// </summary>
        public DateTime RevaluationDate { get; set; } = DateTime.Today;

        public ICommand PerformRevaluationCommand { get; }

        private void PerformRevaluation()
        {
            // Any answer but Yes, including closing the box, cancels with nothing changed.
            if (_messageBoxService.ShowYesNo("Revalue the foreign-currency bank accounts at the rates of " + RevaluationDate.ToShortDateString() + "?") != CustomDialogResults.Yes)
                return;
            CurrentClientHelper.ClientFinancial.PerformForeignCurrencyRevaluation(RevaluationDate);
        }
    }
}
