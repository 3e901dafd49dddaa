using UnityEngine;

/// <summary>
/// An item a hole can pull in.
/// </summary>
public interface IAdsorbed
{
    bool DoAdsorbe(PlayerController killer, System.Action<GameObject> eatCallBack = null);
}
