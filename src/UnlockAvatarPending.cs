/*
 * Holds a pending avatar unlock's ID, viewed flag, and message box to open.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;
using UnityEngine;

public class UnlockAvatarPending
{
    public string avatarID;
    public bool isView;
    public string messageBoxName;
    public MessageBoxManager.MessageBoxArgs messageArgs;
}
