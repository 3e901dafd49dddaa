/*
 * Loads the game tables through the GameDataSet singleton and checks that the lookup methods
 * answer from the loaded dictionaries. The first test probes edge keys and unknown ids, and checks
 * how rows are grouped or shared. The second test follows every id that one table names into the
 * table it refers to. The second test therefore checks the loaded data as well as the code: a row
 * that points at a missing id fails it.
 */
using System.Collections.Generic;
using System.Linq;
using Gravity.ColorRoad;
using Xunit;

public class GameDataSetTests
{
    [Fact]
    public void InitLoadsTheShippedTablesAndLookupsAnswerFromThem()
    {
        // Both tests call Init on the same singleton, so the second call runs on tables that are
        // already loaded.
        GameDataSet data = GameDataSet.Instance;
        data.Init();

        // Solo and Normal share one table, so GetHoleData must send both modes to
        // soloHoleDictionary.
        var tables = new Dictionary<LevelMode, Dictionary<int, HoleItemData>>
        {
            { LevelMode.BattleRoyale, data.royaleHoleDictionary },
            { LevelMode.RootingGame, data.holeDataDictionary },
            { LevelMode.Solo, data.soloHoleDictionary },
            { LevelMode.Normal, data.soloHoleDictionary },
        };
        foreach (var pair in tables)
        {
            // Each table is probed at key 1, at its largest key and one past that. The largest key
            // must exceed 10, so a table with only a few rows fails.
            int last = pair.Value.Keys.Max();
            Assert.True(last > 10);
            Assert.Same(pair.Value[1], data.GetHoleData(1, pair.Key));
            Assert.Same(pair.Value[last], data.GetHoleData(last, pair.Key));
            // A level past the end of a table gives null instead of the last row.
            Assert.Null(data.GetHoleData(last + 1, pair.Key));
        }

        // One reward row can cover several days. GetDailyRewardData returns that same object for
        // every day listed in its Container.
        DailyRewardData shared = data.dailyRewardDictionary.Values.First(d => d.Container.Count > 1);
        foreach (int day in shared.Container)
            Assert.Same(shared, data.GetDailyRewardData(day));
        Assert.Equal(Enumerable.Range(1, 7), data.dailyRewardDictionary.Keys.OrderBy(d => d));

        foreach (GachaBoxData box in data.gachaBoxDictionary.Values)
            Assert.Contains(box, data.GetGachaBoxCategoryData(box.CategoryID));
        // Every box is found in its own category list, and the list sizes add up to the box count.
        // N boxes found at least once in N entries means each box sits in exactly one list.
        Assert.Equal(data.gachaBoxDictionary.Count, data.gachaBoxCategoryDataDictionary.Values.Sum(l => l.Count));

        Assert.True(data.hintDataDictionary["NotEnoughGold"].Count > 1);
        // The tag has several texts, and any one of them is accepted.
        Assert.Contains(data.GetHintText("NotEnoughGold"), data.hintDataDictionary["NotEnoughGold"]);
        // Unknown ids give null from these lookups instead of throwing.
        Assert.Null(data.GetHintText("NoSuchTag"));
        Assert.Null(data.GetAvatarData("NoSuchID"));
        Assert.Null(data.GetDailyMissionData(-1));
    }

    [Fact]
    public void EveryIdTheTablesNameResolves()
    {
        GameDataSet data = GameDataSet.Instance;
        data.Init();

        // Avatars, head labels, assets and scenes are gathered as (type, id) pairs. One loop then
        // checks each unlock reference against the table its type names.
        var unlockables = data.avatarDataDictionary.Values.Concat(data.headLabelDataDictionary.Values)
            .Select(a => (a.UnlockType, a.UnlockItemID))
            .Concat(data.assetsDataDictionary.Values.Select(a => (a.UnlockType, a.UnlockItemID)))
            .Concat(data.gameSceneDataDictionary.Values.Select(s => (s.UnlockType, s.UnlockItemID)));
        foreach (var (type, id) in unlockables)
        {
            if (type == UnlockType.Currency)
                Assert.NotNull(data.GetCurrencyUnlockData(id));
            // Ad and KPI unlocks are followed two steps: first the unlock row, then the
            // advertisement or mission that row points to.
            if (type == UnlockType.Ad)
                Assert.NotNull(data.GetAdvertisementItemData(data.GetAdUnlockData(id).AdvertisementID));
            if (type == UnlockType.KPI)
                Assert.NotNull(data.GetMissionData(data.GetKPIUnlockData(id).MissionID));
        }
        // At least one avatar must be unlocked by default.
        Assert.Contains(data.avatarDataDictionary.Values, a => a.UnlockType == UnlockType.Default);

        var missions = data.unlockMissionDataDictionary.Values.Select(m => m.Type)
            .Concat(data.achivementMissionDataDictionary.Values.Select(m => m.Type))
            .Concat(data.dailyMissionDataDictionary.Values.Select(m => m.Type));
        // Every mission type used by the unlock, achievement and daily tables needs a KPI config.
        foreach (KPIType type in missions)
            Assert.NotNull(data.GetKPIConfig(type));
        foreach (var category in data.dailyMissionCategoryDataDictionary.Values)
            Assert.True(category.RnadomCount <= data.dailyMissionDataDictionary.Values.Count(m => m.CategoryID == category.CategoryID));

        var ways = data.achivementMissionDataDictionary.Values.Select(m => m.GotoWayItemID)
            .Concat(data.dailyMissionDataDictionary.Values.Select(m => m.GotoWayItemID))
            .Where(id => id != "");
        foreach (string id in ways)
            Assert.NotNull(data.GetCollectWayData(id));
        foreach (CollectWayData way in data.collectWayDictionary.Values)
        {
            // Each way is looked up in the table for its CollectWay. Any type other than GoToPanel
            // or StartGame is checked against the select-item table.
            object target = way.CollectWay == CollectWayType.GoToPanel ? data.GetGoToPanelWayData(way.WayItemID)
                : way.CollectWay == CollectWayType.StartGame ? data.GetStartGameWayData(way.WayItemID)
                : (object)data.GetSelectItemWayData(way.WayItemID);
            Assert.NotNull(target);
        }
    }
}
