/*
 * Keeps counts for notification badges as a tree. Items are registered under a category, and each
 * category passes a +1 or -1 change to its listed observer nodes. Each observer adds the change to
 * its count, updates its bound badge properties, then passes the same change on to its own next
 * nodes. The category and observer tables come from the inspector arrays and are built once by
 * Initialize in Awake. The badge properties are exposed to the binding system under BindName,
 * registered in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using System;

public class RedPointManager : BindableMonoBehaviour
{
    [System.Serializable]
    public class RedNodeItem
    {
        /// <summary>
        /// Items registered under this category; each object is counted once.
        /// </summary>
        internal List<System.Object> ownItemList = new List<System.Object>();

        public BaseNodeType category;
        public ObserverType[] observerNodes;

        /// <summary>
        /// Called with the category's size change; categories without observers stop here.
        /// </summary>
        public  void NotifyObserverNode(int delta)
        {
            if (observerNodes == null) { return; }

            if (observerNodes.Length < 1) { return; }

            foreach (var v in observerNodes)
            {
                RedPointManager.Instance.RefreshObserverNodes(v, delta);
            }
        }
    }

    [System.Serializable]
    public class RedNodeObserverItem
    {
        /// <summary>
        /// Running total of the changes this node has received from categories and from other
        /// observers that feed into it.
        /// </summary>
        internal int count = 0;
        public ObserverType observer;
        public ObserverType[] nextNodeItems;

        public void NotifyNextNode(int delta)
        {
            if (nextNodeItems==null ) { return; }

            if (nextNodeItems.Length<1) { return; }

            foreach (var v in nextNodeItems)
            {
                RedPointManager.Instance.RefreshObserverNodes(v, delta);
            }
        }
    }

    const string BindName = "RedPointManager";
    private bool mainMenuAchivementIcon = false;
    private bool achivement_GameIcon = false;
    private bool achivement_PlayerIcon = false;
    private bool dailyMissionIcon = false;
    private int mainMenuAchivementCount=0;
    private int achivement_GameCount = 0;
    private int achivement_PlayerCount = 0;
    private int dailyMissionCount = 0;
    /// <summary>
    /// The badge flags and counts below are written only by UpdateObserverPropertyChange, through
    /// SetProperty.
    /// </summary>
    public bool MainMenuAchivementIcon
    {
        get { return mainMenuAchivementIcon; }
        set
        {
            SetProperty(ref mainMenuAchivementIcon, value);
        }
    }
    public bool Achivement_GameIcon
    {
        get { return achivement_GameIcon; }
        set
        {
            SetProperty(ref achivement_GameIcon, value);
        }
    }
    public bool Achivement_PlayerIcon
    {
        get { return achivement_PlayerIcon; }
        set
        {
            SetProperty(ref achivement_PlayerIcon, value);
        }
    }
    public bool DailyMissionIcon
    {
        get { return dailyMissionIcon; }
        set
        {
            SetProperty(ref dailyMissionIcon, value);
        }
    }

    public int MainMenuAchivementCount
    {
        get { return mainMenuAchivementCount; }
        set
        {
            SetProperty(ref mainMenuAchivementCount, value);
        }
    }
    public int Achivement_GameCount
    {
        get { return achivement_GameCount; }
        set
        {
            SetProperty(ref achivement_GameCount, value);
        }
    }
    public int Achivement_PlayerCount
    {
        get { return achivement_PlayerCount; }
        set
        {
            SetProperty(ref achivement_PlayerCount, value);
        }
    }
    public int DailyMissionCount
    {
        get { return dailyMissionCount; }
        set
        {
            SetProperty(ref dailyMissionCount, value);
        }
    }

    public RedNodeItem[] itemArray;
    public RedNodeObserverItem[] observerArray;

    private Dictionary<BaseNodeType, RedNodeItem> redNodeDic;
    private Dictionary<ObserverType, RedNodeObserverItem> observerDic;

    static RedPointManager instance;

    public static RedPointManager Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not run yet or the instance has been
            // released.
            if (instance == null)
            {
                instance = FindObjectOfType<RedPointManager>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;

        Initialize();
    }

    // Use this for initialization
    void Start()
    {
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        // The tables are cleared and nulled and the static instance released, so Instance searches
        // the scene again afterwards.
        redNodeDic.Clear();
        observerDic.Clear();
        redNodeDic = null;
        observerDic = null;
        BindingManager.Instance.RemoveSource(this);
        instance = null;
    }

    public void Initialize()
    {
        // Repeated calls keep the existing tables; a duplicate category or observer key in the
        // arrays makes Dictionary.Add throw.
        if (redNodeDic != null) { return; }

        redNodeDic = new Dictionary<BaseNodeType, RedNodeItem>();

        foreach (var v in itemArray)
        {
            redNodeDic.Add(v.category, v);
        }

        observerDic = new Dictionary<ObserverType, RedNodeObserverItem>();
        
        foreach (var v in observerArray)
        {
            observerDic.Add(v.observer, v);
        }
    }

    public void AddItem(BaseNodeType category, System.Object item)
    {
        RedNodeItem outItem = null;
        if (!redNodeDic.TryGetValue(category, out outItem))
        {
            return;
        }

        // Unknown categories and duplicate items are ignored, so a change is passed on only for a
        // new item.
        if (outItem.ownItemList.Contains(item))
        {
            return;
        }

        int countBefore = outItem.ownItemList.Count;

        outItem.ownItemList.Add(item);

        // The delta is the change in list size, which here is always 1.
        int delta = outItem.ownItemList.Count-countBefore;

        outItem.NotifyObserverNode(delta);
    }

    public void RemoveItem(BaseNodeType category, System.Object item)
    {
        RedNodeItem outItem = null;
        if (!redNodeDic.TryGetValue(category, out outItem))
        {
            return;
        }

        if (!outItem.ownItemList.Contains(item))
        {
            return;
        }

        int countBefore = outItem.ownItemList.Count;

        outItem.ownItemList.Remove(item);

        // Always -1 here, since the item was present and one copy is removed.
        int delta = outItem.ownItemList.Count - countBefore;

        outItem.NotifyObserverNode(delta);
    }

    void RefreshObserverNodes(ObserverType observer, int delta)
    {
        RedNodeObserverItem outObserver = null;
        if (!observerDic.TryGetValue(observer, out outObserver))
        {
            return;
        }

        // Changes add up along every path: if category C lists observers A and B, and A lists B as
        // a next node, one new item in C raises A by 1 and B by 2.
        outObserver.count += delta;

        UpdateObserverPropertyChange(observer, outObserver.count);

        outObserver.NotifyNextNode(delta);
    }

    /// <summary>
    /// Same as RefreshObserverNodes, but it stops at this node without passing the change on.
    /// </summary>
    void RefreshObserverNodeItem(ObserverType observer, int delta)
    {
        RedNodeObserverItem outObserver = null;
        if (!observerDic.TryGetValue(observer, out outObserver))
        {
            return;
        }

        outObserver.count += delta;

        UpdateObserverPropertyChange(observer, outObserver.count);
    }
    /// <summary>
    /// Turns a node count into its badge: shown when above zero, with the number capped at 99 (150
    /// shows 99). None and unlisted observers change nothing.
    /// </summary>
    void UpdateObserverPropertyChange(ObserverType observer, int count)
    {
        switch (observer)
        {
            case ObserverType.None:
                
                break;
            case ObserverType.MainMenuAchivementIcon:
                MainMenuAchivementIcon = count > 0;
                MainMenuAchivementCount = Mathf.Min(count,99);
                break;
            case ObserverType.Achivement_GameIcon:
                Achivement_GameIcon = count > 0;
                Achivement_GameCount = Mathf.Min(count,99);
                break;
            case ObserverType.Achivement_PlayerIcon:
                Achivement_PlayerIcon = count > 0;
                Achivement_PlayerCount = Mathf.Min(count,99);
                break;
            case ObserverType.DailyMissionIcon:
                DailyMissionIcon = count > 0;
                DailyMissionCount = Mathf.Min(count,99);
                break;
            default:
                break;
        }
    }
}
