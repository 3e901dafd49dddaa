/*
 * Wraps a List and raises CollectionChanged after Add, a successful Remove and Clear, so listeners
 * already see the updated Count; reads and enumeration raise nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A list that raises CollectionChanged on Add, Remove and Clear.
    /// </summary>
    public class ObservableList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public int Count { get { return items.Count; } }

        public T this[int index] { get { return items[index]; } }

        public void Add(T item)
        {
            items.Add(item);
            // The single new item goes in NewItems, e.g. Add(x) yields Action Add and NewItems
            // [x].
            OnCollectionChanged(NotifyCollectionChangedAction.Add, new object[] { item });
        }

        public bool Remove(T item)
        {
            // List.Remove drops only the first equal item; when none is found nothing changes and
            // no event fires.
            if (!items.Remove(item))
                return false;

            OnCollectionChanged(NotifyCollectionChangedAction.Remove, null);
            return true;
        }

        public void Clear()
        {
            items.Clear();
            // Reset is raised even when the list was already empty.
            OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
        }

        public bool Contains(T item)
        {
            return items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Changing the list while this enumerator is in use makes it throw.
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void OnCollectionChanged(NotifyCollectionChangedAction action, IList newItems)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(action, newItems));
        }
    }
}
