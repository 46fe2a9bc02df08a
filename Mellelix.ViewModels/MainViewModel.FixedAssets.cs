/*
 * Closes the financial year when a Financial.CloseFinancialYear message arrives, through a chain
 * of confirmations. The user confirms the year's dates, may run depreciation, confirms a backup,
 * sets the new year's start in a dialog and gives a final OK. Declining any step other than the
 * depreciation question stops there, and the year is not closed.
 */
using System;
using Cinch;

namespace Mellelix.ViewModels
{
    public partial class MainViewModel
    {
        /// <summary>Closes the current financial year, after the user confirms each step.</summary>
        [MediatorMessageSink("Financial.CloseFinancialYear")]
        private void CloseFinancialYear(bool close)
        {
            DateTime yearStart = CurrentApplicationSettingContext.System_FinancialYear;
            // The year ends the day before its first anniversary, so a start on the 1st of a month
            // ends on the last day of the previous month a year later.
            DateTime yearEnd = yearStart.AddYears(1).AddDays(-1);

            if (_messageBoxService.ShowYesNo(string.Format("Close the financial year {0:d} to {1:d}?", yearStart, yearEnd)) != CustomDialogResults.Yes)
                return;
            // Depreciation is processed before the backup question, so it stays done even if the
            // user stops at a later step.
            if (_messageBoxService.ShowYesNo(string.Format("Process the fixed assets' depreciation up to {0:d} first?", yearEnd)) == CustomDialogResults.Yes)
                CurrentClientHelper.ClientFixedAsset.ProcessDepreciation(yearEnd);
            if (_messageBoxService.ShowYesNo("Closing the year cannot be undone. Have you backed up the database?") != CustomDialogResults.Yes)
                return;

            CloseFinancialYearViewModel closeVM = new CloseFinancialYearViewModel();
            // The dialog proposes the day after yearEnd; the user may change it, and the OK/Cancel
            // prompt shows the date actually chosen.
            closeVM.NewFinancialYear.DataValue = yearStart.AddYears(1);
            if (_uiVisualizerService.ShowDialog("CloseFinancialYearView", closeVM) != true)
                return;
            if (_messageBoxService.ShowOkCancel(string.Format("The new financial year will start on {0:d}.", closeVM.NewFinancialYear.DataValue)) != CustomDialogResults.OK)
                return;

            CurrentClientHelper.ClientFixedAsset.CloseFinancialYear(closeVM.NewFinancialYear.DataValue);
            // Clears the shared settings, whose System_FinancialYear still holds the year just
            // closed.
            CurrentApplicationSettingContext = null;
        }
    }
}
