// Replacement for the Cinch MVVM framework: own code, written from its callers.
namespace Cinch
{
    /// <summary>Wraps one editable field of a view model.</summary>
    public class DataWrapper<T>
    {
        public DataWrapper() { }

        public DataWrapper(T dataValue) { DataValue = dataValue; }

        public T DataValue { get; set; }
    }
}
