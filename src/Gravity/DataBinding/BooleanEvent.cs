using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A bindable event carrying a bool; the view subscribes to Invoked, e.g. to play an animation.
    /// </summary>
    public class BooleanEvent
    {
        public event Action<bool> Invoked;

        public void Invoke(bool value)
        {
            if (Invoked != null)
                Invoked(value);
        }
    }
}
