/*
 * Kinds of change that observable collections report in CollectionChanged.
 */
namespace Gravity.DataBinding
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Reset,
    }
}
