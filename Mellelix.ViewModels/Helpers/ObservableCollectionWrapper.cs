using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mellelix.ViewModels.Helpers
{
    /// <summary>
    /// An observable collection that is its own collection view: it keeps a current item, at first the first
    /// item (WPF's collection views are not available here).
    /// </summary>
    public class ObservableCollectionWrapper<T> : ObservableCollection<T>
    {
        private int currentPosition;

        public ObservableCollectionWrapper(IEnumerable<T> items) : base(items)
        {
            currentPosition = Count > 0 ? 0 : -1;
        }

        public IEnumerable SourceCollection => this;

        public T CurrentItem => currentPosition >= 0 ? this[currentPosition] : default(T);

        /// <summary>Makes the item current; an item not in the collection leaves none current.</summary>
        public void MoveCurrentTo(T item)
        {
            currentPosition = IndexOf(item);
        }
    }
}
