// Replacement for the Cinch MVVM framework: own code, written from its callers.
using System;
using System.Collections.Generic;

namespace Cinch
{
    public enum CustomDialogResults
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public interface IMessageBoxService
    {
        void ShowError(string message);
        void ShowInformation(string message);
        void ShowWarning(string message);
        CustomDialogResults ShowYesNo(string message);
        CustomDialogResults ShowOkCancel(string message);
    }

    public interface IUIVisualizerService
    {
        /// <summary>Shows the dialog registered under the key, with the view model as its state.</summary>
        bool? ShowDialog(string key, object state);
    }

    /// <summary>
    /// Message-box service for tests: each question kind answers with the next queued responder and throws
    /// when none is queued. Errors, information and warnings need no answer.
    /// </summary>
    public class TestMessageBoxService : IMessageBoxService
    {
        public Queue<Func<CustomDialogResults>> ShowYesNoResponders { get; } = new Queue<Func<CustomDialogResults>>();
        public Queue<Func<CustomDialogResults>> ShowOkCancelResponders { get; } = new Queue<Func<CustomDialogResults>>();

        public void ShowError(string message) { }
        public void ShowInformation(string message) { }
        public void ShowWarning(string message) { }

        public CustomDialogResults ShowYesNo(string message)
        {
            return Answer(ShowYesNoResponders, "ShowYesNo", message);
        }

        public CustomDialogResults ShowOkCancel(string message)
        {
            return Answer(ShowOkCancelResponders, "ShowOkCancel", message);
        }

        private static CustomDialogResults Answer(Queue<Func<CustomDialogResults>> responders, string kind, string message)
        {
            if (responders.Count == 0)
                throw new InvalidOperationException(kind + " was called with no responder queued: " + message);
            return responders.Dequeue()();
        }
    }
}
