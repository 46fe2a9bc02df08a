using System;
using System.Collections.Generic;
using System.Linq;

namespace Mellelix.CommonUtilities.Collections.ObjectModel
{
    /// <summary>
    /// The items of a list that pass a filter, with a current item: the project's own collection view, since WPF's
    /// don't exist here. Refresh after the list or an item's filtered state changes.
    /// </summary>
    public class FilteredCollectionView<T>
    {
        private readonly IList<T> source;
        private readonly Func<T, bool> filter;
        private List<T> items;
        private T current;

        public FilteredCollectionView(IList<T> source, Func<T, bool> filter)
        {
            this.source = source;
            this.filter = filter;
            Refresh();
        }

        /// <summary>The current item's index among the filtered items, or -1 when there is none.</summary>
        public int CurrentPosition
        {
            get { return items.IndexOf(current); }
        }

        public bool Contains(object item)
        {
            return item is T && items.Contains((T)item);
        }

        public void MoveCurrentTo(T item)
        {
            current = item;
        }

        public void Refresh()
        {
            items = source.Where(filter).ToList();
        }
    }
}
