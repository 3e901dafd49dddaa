using System;
using System.Collections.Generic;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The binding sources (view models) by name, for the views to bind to.
    /// </summary>
    public class BindingManager
    {
        public static readonly BindingManager Instance = new BindingManager();

        private readonly Dictionary<string, object> sources = new Dictionary<string, object>();

        /// <summary>
        /// Raised with the source and its name when a source is added.
        /// </summary>
        public event Action<object, string> SourceAdded;

        /// <summary>
        /// A source added under a name already taken replaces the older one.
        /// </summary>
        public void AddSource(object source, string name)
        {
            sources[name] = source;
            if (SourceAdded != null)
                SourceAdded(source, name);
        }

        public void RemoveSource(object source)
        {
            foreach (var pair in new List<KeyValuePair<string, object>>(sources))
            {
                if (pair.Value == source)
                    sources.Remove(pair.Key);
            }
        }

        /// <summary>
        /// The source added under the name, or null.
        /// </summary>
        public object GetSource(string name)
        {
            object source;
            sources.TryGetValue(name, out source);
            return source;
        }
    }
}
