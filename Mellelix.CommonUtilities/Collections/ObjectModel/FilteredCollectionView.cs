using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mellelix.CommonUtilities.Collections.ObjectModel
{
    /// <summary>
    /// The items of a list that pass a filter, with a current item: the project's own collection view, since WPF's
    /// don't exist here. Refresh after the list or an item's filtered state changes.
    /// </summary>
    public class FilteredCollectionView<T> : IEnumerable<T>
    {
        private readonly IList<T> source;
        private readonly Func<T, bool> filter;
        private List<T> items;

        public FilteredCollectionView(IList<T> source, Func<T, bool> filter)
        {
            this.source = source;
            this.filter = filter;
            CurrentPosition = -1;
            Refresh();
        }

        /// <summary>The current item's index among the filtered items, or -1 when there is none.</summary>
        public int CurrentPosition { get; private set; }

        public T CurrentItem
        {
            get { return CurrentPosition < 0 ? default(T) : items[CurrentPosition]; }
        }

        public bool Contains(object item)
        {
            return item is T && items.Contains((T)item);
        }

        public bool MoveCurrentTo(object item)
        {
            CurrentPosition = item is T ? items.IndexOf((T)item) : -1;
            return CurrentPosition >= 0;
        }

        public void Refresh()
        {
            T current = CurrentItem;
            items = source.Where(filter).ToList();
            MoveCurrentTo(current);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
