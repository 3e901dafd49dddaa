using System.Collections;

namespace Gravity.DataBinding
{
    /// <summary>
    /// What changed in an observable collection; NewItems is null but for Add.
    /// </summary>
    public class NotifyCollectionChangedEventArgs
    {
        public NotifyCollectionChangedAction Action { get; private set; }
        public IList NewItems { get; private set; }

        public NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction action, IList newItems = null)
        {
            Action = action;
            NewItems = newItems;
        }
    }
}
