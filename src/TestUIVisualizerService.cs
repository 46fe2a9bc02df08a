using System;
using System.Collections.Generic;
using Cinch;

namespace Mellelix.Tests
{
    /// <summary>Dialog service for tests: each dialog runs the next queued responder, and throws when none is queued.</summary>
    public class TestUIVisualizerService : IUIVisualizerService
    {
        public Queue<Func<bool>> ShowDialogResultResponders { get; } = new Queue<Func<bool>>();

        public bool? ShowDialog(string key, object state)
        {
            if (ShowDialogResultResponders.Count == 0)
                throw new InvalidOperationException("ShowDialog(" + key + ") was called with no responder queued");
            return ShowDialogResultResponders.Dequeue()();
        }
    }
}
