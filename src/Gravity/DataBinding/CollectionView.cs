using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The collection view over a list: Refresh sets each shown BindableObject's Index to its
    /// 0-based place in the filtered, sorted view (the sort is stable), and -1 on the others.
    /// </summary>
    public class CollectionView : ICollectionView
    {
        private readonly IEnumerable source;

        public Predicate<object> Filter { get; set; }
        public Comparison<object> Sort { get; set; }
        public int Count { get; private set; }

        public CollectionView(IEnumerable source)
        {
            this.source = source;
        }

        public void Refresh()
        {
            List<object> all = source.Cast<object>().ToList();
            IEnumerable<object> shown = all.Where(item => Filter == null || Filter(item));
            if (Sort != null)
                shown = shown.OrderBy(item => item, Comparer<object>.Create(Sort));
            List<object> view = shown.ToList();

            foreach (BindableObject item in all.OfType<BindableObject>())
                item.Index = -1;
            for (int i = 0; i < view.Count; i++)
            {
                BindableObject item = view[i] as BindableObject;
                if (item != null)
                    item.Index = i;
            }
            Count = view.Count;
        }
    }
}
