using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A filtered, sorted view over a list, handed to a view model by the list's view.
    /// </summary>
    public interface ICollectionView
    {
        /// <summary>Which items the view shows; null shows all.</summary>
        Predicate<object> Filter { get; set; }
        /// <summary>The order of the shown items; null keeps the list's order.</summary>
        Comparison<object> Sort { get; set; }
        /// <summary>The number of items shown after the last Refresh.</summary>
        int Count { get; }
        /// <summary>Applies Filter and Sort again and writes each item's Index.</summary>
        void Refresh();
    }
}
