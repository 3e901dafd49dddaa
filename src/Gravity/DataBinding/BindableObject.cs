using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Base of the bindable item models that go into lists and collection views.
    /// </summary>
    public class BindableObject
    {
        /// <summary>
        /// Raised with the changed property's name; a null name means every property.
        /// </summary>
        public event Action<object, string> PropertyChanged;

        /// <summary>
        /// The item's place in the collection view last refreshed over it; -1 when filtered out.
        /// </summary>
        public int Index { get; internal set; }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, propertyName);
        }

        protected void NotifyAllPropertiesChanged()
        {
            NotifyPropertyChanged(null);
        }
    }
}
