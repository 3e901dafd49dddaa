using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The find-opponents box (opened by the caller): draws the opponents' heads, and after searchTime
/// seconds of real time closes the box and calls back.
/// </summary>
public class VirtualFindPlayerViewModel : MonoBehaviour
{
    private static VirtualFindPlayerViewModel instance;

    public float searchTime = 2f;

    public static VirtualFindPlayerViewModel Instance
    {
        get
        {
            if (!instance)
                instance = FindObjectOfType<VirtualFindPlayerViewModel>();
            return instance;
        }
    }

    /// <summary>
    /// inGame: the search starts from a round's results; it runs the same.
    /// </summary>
    public void FindVirtualPlayer(GameType type, Action onFound, bool inGame = false)
    {
        StartCoroutine(Search(onFound));
    }

    private IEnumerator Search(Action onFound)
    {
        VirtualHeadController heads = VirtualHeadController.Instance;
        heads.InVirtualHeadControllerState = true;
        heads.RandomVirtualList();
        yield return new WaitForSecondsRealtime(searchTime);
        heads.InVirtualHeadControllerState = false;
        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
        onFound();
    }
}
