// Replacement for the Cinch MVVM framework: own code, written from its callers, with only the members that the
// project calls. Messages are delivered synchronously, to the registered objects that are still alive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Cinch
{
    /// <summary>Marks a method that receives the messages sent under the key; it takes the message as its one parameter.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MediatorMessageSinkAttribute : Attribute
    {
        public MediatorMessageSinkAttribute(string messageKey) { MessageKey = messageKey; }

        public string MessageKey { get; }
    }

    /// <summary>Passes messages between view models that don't know each other. Recipients are held weakly.</summary>
    public class Mediator
    {
        private readonly List<Tuple<string, WeakReference, MethodInfo>> sinks = new List<Tuple<string, WeakReference, MethodInfo>>();

        public static Mediator Instance { get; } = new Mediator();

        /// <summary>Registers the object's message-sink methods.</summary>
        public void Register(object view)
        {
            foreach (MethodInfo method in view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                foreach (MediatorMessageSinkAttribute sink in method.GetCustomAttributes(typeof(MediatorMessageSinkAttribute), true))
                    sinks.Add(Tuple.Create(sink.MessageKey, new WeakReference(view), method));
        }

        /// <summary>Runs every live sink registered under the key, one after another, before returning.</summary>
        public void NotifyColleagues<T>(string key, T message)
        {
            sinks.RemoveAll(x => !x.Item2.IsAlive);
            foreach (var sink in sinks.Where(x => x.Item1 == key).ToList())
            {
                object target = sink.Item2.Target;
                if (target != null)
                    ((Action<T>)Delegate.CreateDelegate(typeof(Action<T>), target, sink.Item3))(message);
            }
        }
    }
}
