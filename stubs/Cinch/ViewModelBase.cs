// Replacement for the Cinch MVVM framework, which no package registry serves: own code, written from its
// callers, with only the members that the project calls.
using System;
using System.ComponentModel;

namespace Cinch
{
    /// <summary>View-model base: property change notification and a close request.</summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised when the view model asks its view to close, with the dialog result.</summary>
        public event EventHandler<CloseRequestEventArgs> CloseRequest;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RaiseCloseRequest(bool? dialogResult)
        {
            CloseRequest?.Invoke(this, new CloseRequestEventArgs(dialogResult));
        }
    }

    public class CloseRequestEventArgs : EventArgs
    {
        public CloseRequestEventArgs(bool? result) { Result = result; }
        public bool? Result { get; }
    }

    public enum ViewMode
    {
        AddMode,
        EditMode,
        ViewOnlyMode,
        AddNew = AddMode,
        View = ViewOnlyMode
    }
}
