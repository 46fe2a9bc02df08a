using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Mellelix.ViewModels.Helpers
{
    /// <summary>
    /// An observable collection that is its own collection view: it keeps a current item. It neither sorts,
    /// filters nor groups (WPF's collection views are not available here).
    /// </summary>
    public class ObservableCollectionWrapper<T> : ObservableCollection<T>, ICollectionView
    {
        private int currentPosition;

        public ObservableCollectionWrapper(IEnumerable<T> items) : base(items)
        {
            currentPosition = Count > 0 ? 0 : -1;
        }

        public event EventHandler CurrentChanged;

        event CurrentChangingEventHandler ICollectionView.CurrentChanging { add { } remove { } }

        public IEnumerable SourceCollection => this;

        public object CurrentItem => currentPosition >= 0 && currentPosition < Count ? (object)this[currentPosition] : null;

        public int CurrentPosition => currentPosition;

        public bool IsCurrentAfterLast => currentPosition >= Count;

        public bool IsCurrentBeforeFirst => currentPosition < 0;

        public bool IsEmpty => Count == 0;

        public CultureInfo Culture { get; set; }

        public bool CanFilter => false;

        public bool CanSort => false;

        public bool CanGroup => false;

        Predicate<object> ICollectionView.Filter
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public SortDescriptionCollection SortDescriptions => SortDescriptionCollection.Empty;

        public ObservableCollection<GroupDescription> GroupDescriptions => null;

        public ReadOnlyObservableCollection<object> Groups => null;

        bool ICollectionView.Contains(object item) => ((IList)this).Contains(item);

        public void Refresh() { }

        public IDisposable DeferRefresh() => null;

        public bool MoveCurrentTo(object item) => MoveCurrentToPosition(((IList)this).IndexOf(item));

        public bool MoveCurrentToFirst() => MoveCurrentToPosition(0);

        public bool MoveCurrentToLast() => MoveCurrentToPosition(Count - 1);

        public bool MoveCurrentToNext() => MoveCurrentToPosition(currentPosition + 1);

        public bool MoveCurrentToPrevious() => MoveCurrentToPosition(currentPosition - 1);

        public bool MoveCurrentToPosition(int position)
        {
            currentPosition = Math.Max(-1, Math.Min(position, Count));
            CurrentChanged?.Invoke(this, EventArgs.Empty);
            return CurrentItem != null;
        }
    }
}
