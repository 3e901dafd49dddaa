using UnityEngine;

/// <summary>
/// A loaded head-label model.
/// </summary>
public class PlayerItem : MonoBehaviour
{
    /// <summary>
    /// False for a display copy.
    /// </summary>
    public bool playable;

    public void InitPlayerPrefab(bool isPlayable)
    {
        playable = isPlayable;
    }
}
