using System;
using System.Collections.Generic;

namespace Gravity
{
    /// <summary>
    /// Base of the save documents: a property set through SetProperty marks its bit in DirtyFlags
    /// when the value changes.
    /// </summary>
    public class MarkableObject : IMarkable
    {
        public int DirtyFlags { get; set; }

        protected void SetProperty<T>(T oldValue, T newValue, Action<T> setter, int index)
        {
            if (EqualityComparer<T>.Default.Equals(oldValue, newValue))
            {
                return;
            }

            setter(newValue);
            DirtyFlags |= 1 << index;
        }
    }
}
