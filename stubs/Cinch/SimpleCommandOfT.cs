// Replacement for the Cinch MVVM framework: own code, written from its callers.
using System;
using System.Windows.Input;

namespace Cinch
{
    /// <summary>A command whose can-execute test takes a T1 and whose action takes a T2. Execute runs the action without asking CanExecute.</summary>
    public class SimpleCommand<T1, T2> : ICommand
    {
        private readonly Action<T2> executeMethod;
        private readonly Func<T1, bool> canExecuteMethod;

        public SimpleCommand(Action<T2> executeMethod, Func<T1, bool> canExecuteMethod = null)
        {
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }

        public void Execute(T2 parameter)
        {
            executeMethod(parameter);
        }

        public bool CanExecute(object parameter)
        {
            return canExecuteMethod == null || canExecuteMethod((T1)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute((T2)parameter);
        }
    }
}
