using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Base of the view models: a MonoBehaviour whose properties the views bind to.
    /// </summary>
    public abstract class BindableMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Raised with the changed property's name; a null name means every property.
        /// </summary>
        public event Action<object, string> PropertyChanged;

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
