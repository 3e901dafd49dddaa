using System.Collections.Generic;
using UnityEngine;
using Gravity.ColorRoad;

/// <summary>
/// The virtual players' heads: headCount numbered head sprites, and the flags (the official
/// heads). randomVirtualList holds the heads drawn for the opponents of the next round. Kept
/// across scenes; a copy made by a later load of its scene removes itself.
/// </summary>
public class VirtualHeadController : MonoBehaviour
{
    public class VirtualHead
    {
        public string iconName;
        public bool isFlagIcon;
    }

    private static VirtualHeadController instance;

    public int headCount = Config.VirtualHeadContainerCount;
    public string[] flagIcons = new string[0];
    public int randomCount = 10;

    public List<VirtualHead> randomVirtualList;

    /// <summary>
    /// True while the heads are being drawn for a search; Escape is ignored meanwhile.
    /// </summary>
    public bool InVirtualHeadControllerState { get; set; }

    public static VirtualHeadController Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        RandomVirtualList();
    }

    public string GetSpriteNameByIndex(int index)
    {
        return "VirtualHead_" + index;
    }

    /// <summary>
    /// Draws randomCount heads, each a flag or a numbered head.
    /// </summary>
    public void RandomVirtualList()
    {
        randomVirtualList = new List<VirtualHead>();
        for (int i = 0; i < randomCount; i++)
        {
            int index = Random.Range(0, flagIcons.Length + headCount);
            if (index < flagIcons.Length)
                randomVirtualList.Add(new VirtualHead { iconName = flagIcons[index], isFlagIcon = true });
            else
                randomVirtualList.Add(new VirtualHead { iconName = GetSpriteNameByIndex(index - flagIcons.Length) });
        }
    }
}
