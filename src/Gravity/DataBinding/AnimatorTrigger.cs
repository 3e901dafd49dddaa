using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// A bindable animator trigger: the view maps IsSet and Changed onto its Animator's trigger.
    /// </summary>
    public class AnimatorTrigger
    {
        public bool IsSet { get; private set; }

        public event Action<bool> Changed;

        public void SetTrigger()
        {
            Set(true);
        }

        public void ResetTrigger()
        {
            Set(false);
        }

        private void Set(bool value)
        {
            IsSet = value;
            if (Changed != null)
                Changed(value);
        }
    }
}
