/*
 * Wraps a Dictionary and raises CollectionChanged after each successful Add or Remove, handing
 * listeners the sender and the change; lookups pass straight through and raise nothing.
 */
using System;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A dictionary that raises CollectionChanged on Add, with the new KeyValuePair in NewItems,
    /// and on Remove, with NewItems null.
    /// </summary>
    public class ObservableDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public event Action<object, NotifyCollectionChangedEventArgs> CollectionChanged;

        public void Add(TKey key, TValue value)
        {
            // Dictionary.Add throws on a duplicate key, so the event is then never raised.
            items.Add(key, value);
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                    new object[] { new KeyValuePair<TKey, TValue>(key, value) }));
        }

        public bool Remove(TKey key)
        {
            // A missing key returns false with no event; the Remove args carry no key, so
            // listeners must look up what is left.
            if (!items.Remove(key))
                return false;

            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove));
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return items.TryGetValue(key, out value);
        }

        public bool ContainsKey(TKey key)
        {
            return items.ContainsKey(key);
        }
    }
}
