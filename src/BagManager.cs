using System;
using System.Collections.Generic;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using Lidgren.Network;

/// <summary>
/// The client's mirror of the inventory and state that the server pushes. Each push is a full
/// snapshot: a known key keeps its item instance, updated through the item's setters (so the item
/// raises PropertyChanged); a new key is added, with an Add event; a key the push lacks is removed.
/// </summary>
public class BagManager
{
    private static BagManager instance;

    /// <summary>
    /// Created on first use, and listens to the pushes from then on.
    /// </summary>
    public static BagManager Instance
    {
        get
        {
            if (instance == null)
                instance = new BagManager();
            return instance;
        }
    }

    /// <summary>
    /// The inventory, holding the same item instances as the dictionaries below.
    /// </summary>
    public InventoryMessageEx InventoryMsg { get; } = new InventoryMessageEx();
    /// <summary>
    /// The state, holding the same item instances as the dictionaries below.
    /// </summary>
    public StateMessageEx StateMsg { get; } = new StateMessageEx();
    public ObservableDictionary<string, UnlockItem> UnlockItemDictionary { get; } = new ObservableDictionary<string, UnlockItem>();
    public ObservableDictionary<string, TermlyItem> TermlyItems { get; } = new ObservableDictionary<string, TermlyItem>();
    public ObservableDictionary<int, MissionItem> AchivementMissionItems { get; } = new ObservableDictionary<int, MissionItem>();
    public ObservableDictionary<int, MissionItem> DailyMissionItems { get; } = new ObservableDictionary<int, MissionItem>();
    public ObservableDictionary<int, DailyRewardItem> DailyRewardDictionary { get; } = new ObservableDictionary<int, DailyRewardItem>();

    private BagManager()
    {
        ClientService.Instance.PushInventoryDataEvent += OnPushInventoryData;
        ClientService.Instance.PushStateDataEvent += OnPushStateData;
    }

    private void OnPushInventoryData(NetBuffer buffer)
    {
        var pushed = new InventoryMessageEx();
        pushed.Deserialize(buffer);
        Merge(pushed.UnlockItems, InventoryMsg.UnlockItems, UnlockItemDictionary, (item, from) =>
        {
            item.IsNew = from.IsNew;
            item.UnlockRemainTimes = from.UnlockRemainTimes;
            item.IsUnlock = from.IsUnlock;
        });
        Merge(pushed.MissionItems, InventoryMsg.MissionItems, null, UpdateMission);
        Merge(pushed.TermlyItems, InventoryMsg.TermlyItems, TermlyItems, (item, from) =>
        {
            item.RefID = from.RefID;
            item.UnlockTime = from.UnlockTime;
            item.State = from.State;
        });
    }

    private void OnPushStateData(NetBuffer buffer)
    {
        var pushed = new StateMessageEx();
        pushed.Deserialize(buffer);
        Merge(pushed.DailyRewardItems, StateMsg.DailyRewardItems, DailyRewardDictionary, (item, from) => item.State = from.State);
        Merge(pushed.AchivementMissionItems, StateMsg.AchivementMissionItems, AchivementMissionItems, UpdateMission);
        Merge(pushed.DailyMissionItems, StateMsg.DailyMissionItems, DailyMissionItems, UpdateMission);
    }

    /// <summary>
    /// The plain fields first, so that a PropertyChanged handler reads the pushed values.
    /// </summary>
    private static void UpdateMission(MissionItem item, MissionItem from)
    {
        item.ComplateTime = from.ComplateTime;
        item.CurrentValue = from.CurrentValue;
        item.State = from.State;
    }

    /// <summary>
    /// Brings kept, and observed if there is one, to the pushed keys.
    /// </summary>
    private static void Merge<TKey, TItem>(Dictionary<TKey, TItem> pushed, Dictionary<TKey, TItem> kept,
        ObservableDictionary<TKey, TItem> observed, Action<TItem, TItem> update)
    {
        foreach (TKey key in new List<TKey>(kept.Keys))
        {
            if (pushed.ContainsKey(key))
                continue;
            kept.Remove(key);
            if (observed != null)
                observed.Remove(key);
        }

        foreach (var pair in pushed)
        {
            TItem item;
            if (kept.TryGetValue(pair.Key, out item))
            {
                update(item, pair.Value);
                continue;
            }
            kept.Add(pair.Key, pair.Value);
            if (observed != null)
                observed.Add(pair.Key, pair.Value);
        }
    }
}
