/*
 * Declares a bindable view model whose only member is a private nested class holding one label ID.
 */
using UnityEngine;
using Gravity.DataBinding;

public class HeadLabelViewModel : BindableMonoBehaviour
{
    private class UnlockHeadLabel
    {
        public string HeadLabelID;
    }
}
