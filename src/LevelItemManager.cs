using System.Collections.Generic;
using Gravity.ColorRoad;
using UnityEngine;

/// <summary>
/// The round's registry: its mode, the holes in play and the items robots may target. Holes and
/// spawned items are put under it.
/// </summary>
public class LevelItemManager : MonoBehaviour
{
    public LevelMode levelMode;

    /// <summary>
    /// Put on the hole that leads the ranking.
    /// </summary>
    public GameObject topMedal;

    public List<PlayerController> holesContainer = new List<PlayerController>();
    public List<ItemInfo> elementContainer = new List<ItemInfo>();

    private static LevelItemManager instance;

    public static LevelItemManager Instance
    {
        get { return instance; }
    }

    public LevelMode LevelMode
    {
        get { return levelMode; }
    }

    void Awake()
    {
        instance = this;
    }

    public void RegisterHole(PlayerController hole)
    {
        holesContainer.Add(hole);
        if (levelMode == LevelMode.BattleRoyale)
            BattleRoyaleViewModel.Instance.HoleCount = holesContainer.Count;
    }

    public void UnregisterHole(PlayerController hole)
    {
        holesContainer.Remove(hole);
        if (levelMode == LevelMode.BattleRoyale)
            BattleRoyaleViewModel.Instance.HoleCount = holesContainer.Count;
    }

    public void UpdateTopHoleMedal(string playerIdentifier)
    {
        foreach (PlayerController hole in holesContainer)
        {
            if (hole != null && hole.playerName == playerIdentifier)
            {
                hole.AttachMedal(topMedal);
                return;
            }
        }
    }
}
