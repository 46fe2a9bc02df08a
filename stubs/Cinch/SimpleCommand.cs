// Replacement for the Cinch MVVM framework: own code, written from its callers.
using System;

namespace Cinch
{
    /// <summary>A command over two delegates that take the command parameter. Execute runs the action without asking CanExecute.</summary>
    public class SimpleCommand : SimpleCommand<object, object>
    {
        public SimpleCommand(Action<object> executeMethod, Func<object, bool> canExecuteMethod = null)
            : base(executeMethod, canExecuteMethod)
        {
        }
    }
}
