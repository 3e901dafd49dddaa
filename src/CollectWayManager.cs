/*
 * Holds one shared router that turns a collect ID into an action on a registered view model.
 * GoToCollectWay reads the way data for the ID and, by its CollectWay type, passes the WayItemID
 * to one of three private handlers. Each handler reads more data and calls an object that was
 * added through RegisterWay. Objects register by implementing one or more of three interfaces and
 * are keyed by ViewModelName. The three dictionaries are created on the first RegisterWay, and
 * until then every handler returns without doing anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectWayManager
{
    #region Nested
    /// <summary>
    /// The single instance lives in this nested class's static readonly field, so it is built once
    /// and Instance always returns that same object.
    /// </summary>
    class Nested
    {
        static internal readonly CollectWayManager instance = new CollectWayManager();
    }
    #endregion //Nested


    /// <summary>
    /// Each of these maps a ViewModelName to the registered object; they stay null until the first
    /// RegisterWay call.
    /// </summary>
    Dictionary<string, ICollectWayGoToPanel> goToPanelWays;
    Dictionary<string, ICollectWaySelectItem> selectItemWays;
    Dictionary<string, ICollectStartGame> startGameWays;

    public static CollectWayManager Instance
    {
        get { return Nested.instance; }
    }
    

    /// <summary>
    /// A null or empty ID does nothing, and a CollectWay value other than the three cases below
    /// also does nothing.
    /// </summary>
    public void GoToCollectWay(string collectID)
    {
        if (string.IsNullOrEmpty(collectID))
        {
            return;
        }

        var wayData = Gravity.ColorRoad.GameDataSet.Instance.GetCollectWayData(collectID);
        switch(wayData.CollectWay)
        {
            case Gravity.ColorRoad.CollectWayType.GoToPanel:
                GoToPanel(wayData.WayItemID);
                break;
            case Gravity.ColorRoad.CollectWayType.SelectItem:
                SelectItem(wayData.WayItemID);
                break;
            case Gravity.ColorRoad.CollectWayType.StartGame:
                StartGame(wayData.WayItemID);
                break;
        }
    }

    /// <summary>
    /// An object that implements several interfaces is added to each matching dictionary, checked
    /// in the order GoToPanel, SelectItem, StartGame.
    /// </summary>
    public void RegisterWay(System.Object obj)
    {
        if (goToPanelWays == null)
        {
            goToPanelWays = new Dictionary<string, ICollectWayGoToPanel>();
        }
        if (selectItemWays == null)
        {
            selectItemWays = new Dictionary<string, ICollectWaySelectItem>();
        }
        if (startGameWays == null)
        {
            startGameWays = new Dictionary<string, ICollectStartGame>();
        }

        if (obj is ICollectWayGoToPanel)
        {
            var goTo = obj as ICollectWayGoToPanel;
            // A duplicate name returns from the whole method, so the later interface checks for
            // this same object are skipped too.
            if (goToPanelWays.ContainsKey(goTo.ViewModelName))
            {
                return;
            }
            goToPanelWays.Add(goTo.ViewModelName, goTo);
        }

        if (obj is ICollectWaySelectItem)
        {
            var select = obj as ICollectWaySelectItem;
            if (selectItemWays.ContainsKey(select.ViewModelName))
            {
                return;
            }
            selectItemWays.Add(select.ViewModelName, select);
        }

        if (obj is ICollectStartGame)
        {
            var start = obj as ICollectStartGame;
            if (startGameWays.ContainsKey(start.ViewModelName))
            {
                return;
            }
            startGameWays.Add(start.ViewModelName, start);
        }
    }

    /// <summary>
    /// The dictionaries are not null-checked here, so RegisterWay must have run at least once
    /// before this is called. A name that is not present is ignored.
    /// </summary>
    public void UnRegisterWay(System.Object obj)
    {
        if (obj is ICollectWayGoToPanel)
        {
            var goTo = obj as ICollectWayGoToPanel;
            if (goToPanelWays.ContainsKey(goTo.ViewModelName))
            {
                goToPanelWays.Remove(goTo.ViewModelName);
            }
        }

        if (obj is ICollectWaySelectItem)
        {
            var select = obj as ICollectWaySelectItem;
            if (selectItemWays.ContainsKey(select.ViewModelName))
            {
                selectItemWays.Remove(select.ViewModelName);
            }
        }

        if (obj is ICollectStartGame)
        {
            var start = obj as ICollectStartGame;
            if (startGameWays.ContainsKey(start.ViewModelName))
            {
                startGameWays.Remove(start.ViewModelName);
            }
        }
    }


    void GoToPanel(string wayItemID)
    {
        if (goToPanelWays == null)
        {
            return;
        }

        // The target is picked by the ViewModelName in the panel data; if nothing is registered
        // under that name, nothing opens.
        var panelData = Gravity.ColorRoad.GameDataSet.Instance.GetGoToPanelWayData(wayItemID);
        if(!goToPanelWays.TryGetValue(panelData.ViewModelName, out var way))
        {
            return;
        }

        way.OpenPanel(panelData.PanelName, panelData.TableName);
    }

    void SelectItem(string wayItemID)
    {
        if (selectItemWays == null)
        {
            return;
        }

        var select = Gravity.ColorRoad.GameDataSet.Instance.GetSelectItemWayData(wayItemID);

        // Avatar and HeadLabel both go to the object registered as "AvatarViewModel"; any other
        // item type is ignored.
        switch(select.CollectItemType)
        {
            case Gravity.ColorRoad.ItemType.Avatar:
            case Gravity.ColorRoad.ItemType.HeadLabel:
            {
                if (!selectItemWays.TryGetValue("AvatarViewModel", out var way))
                {
                    return;
                }

                way.SelectItem(select.CollectItemType, select.CollectItemID);
            }
            break;
        }
    }

    void StartGame(string wayItemID)
    {
        if (startGameWays == null)
        {
            return;
        }

        var start = Gravity.ColorRoad.GameDataSet.Instance.GetStartGameWayData(wayItemID);
        // The target is always the object registered as "MainMenuViewModel", whatever the way data
        // says.
        if(!startGameWays.TryGetValue("MainMenuViewModel", out var way))
        {
            return;
        }

        way.StartGame(start.GameType);
    }
}
