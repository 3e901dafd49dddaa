/*
 * Loads game configuration tables once and serves lookups on them. Init has LoadData pull each
 * container through DataManager.Load by resource path. LoadData turns each container's item lists
 * into dictionaries keyed by an ID, level, rank, type or day, plus a few plain lists and grouped
 * lists. Most Get methods read those dictionaries with TryGetValue, log a warning on a miss and
 * return the default or null. Instance returns one shared object whose constructor loads nothing,
 * so Init has to run before any getter. Dictionary.Add throws on a repeated key, so each table
 * needs unique keys or loading stops partway.
 */
using System;
using System.Collections.Generic;
using Gravity;
using UnityEngine;

namespace Gravity.ColorRoad
{
    public class GameDataSet
    {
        public Dictionary<string, CurrencyItemData> currencyItemDataDictionary;
        /// <summary>
        /// Hint descriptions grouped by tag; one tag may hold several lines, and GetHintText picks
        /// one of them.
        /// </summary>
        public Dictionary<string, List<string>> hintDataDictionary;
        public Dictionary<int, PlayerLevelData> playerLevelDataDictionary;
        public Dictionary<string, AvatarData> avatarDataDictionary;
        public Dictionary<string, AvatarData> headLabelDataDictionary;
        public Dictionary<string, AssetsData> assetsDataDictionary;
        public List<string> nameDataList;
        public Dictionary<string, AdUnlockData> adUnlockDataDictionary;
        public Dictionary<string, CurrencyUnlockData> currencyUnlockDataDictionary;
        public Dictionary<string, KPIUnlockData> kpiUnlockDataDictionary;
        public Dictionary<int, GameRewardData> gameRewardDataDictionary;
        public List<SoloRewardData> soloRewardDataList;
        public Dictionary<int, GameRewardData> royaleRewardDataDictionary;
        public Dictionary<string, GameSceneData> gameSceneDataDictionary;
        /// <summary>
        /// Three hole tables keyed by level, one per game mode; GetHoleData chooses among them by
        /// LevelMode.
        /// </summary>
        public Dictionary<int, HoleItemData> holeDataDictionary;
        public Dictionary<int, HoleItemData> royaleHoleDictionary;
        public Dictionary<int, HoleItemData> soloHoleDictionary;
        public Dictionary<string, AdvertisementItem> advertisementItemDictionary;
        /// <summary>
        /// Holds one entry per ad category, filled from the same items as
        /// advertisementItemDictionary; two items sharing a category make LoadData throw.
        /// </summary>
        public Dictionary<AdCategory, AdvertisementItem> advertisementItemCategoryDictionary;
        public Dictionary<string, ProductData> productDataDictionary;
        public Dictionary<int, UnlockMissionData> unlockMissionDataDictionary;
        public Dictionary<int, AchievementMissionData> achivementMissionDataDictionary;
        public Dictionary<int, DailyMissionData> dailyMissionDataDictionary;
        public Dictionary<string, DailyMissionRandomCategory> dailyMissionCategoryDataDictionary;
        public Dictionary<KPIType, KPIConfig> kpiDataDictionary;
        /// <summary>
        /// Keyed by each day listed in a DailyRewardData's Container, so one reward item can sit
        /// under several keys.
        /// </summary>
        public Dictionary<int, DailyRewardData> dailyRewardDictionary;
        public Dictionary<string, TermlyRewardData> termlyRewardDictionary;
        public Dictionary<string, CollectWayData> collectWayDictionary;
        public Dictionary<string, GoToPanelWayData> goToPanelWayDictionary;
        public Dictionary<string, StartGameWayData> startGameWayDictionary;
        public Dictionary<string, SelectItemWayData> selectItemWayDictionary;
        public Dictionary<string, GachaBoxCategory> gachaBoxCategoryDictionary;
        public Dictionary<string, GachaBoxData> gachaBoxDictionary;
        /// <summary>
        /// Gacha boxes grouped by CategoryID, each list kept in file order.
        /// </summary>
        public Dictionary<string, List<GachaBoxData>> gachaBoxCategoryDataDictionary;

        /// <summary>
        /// Set only after LoadData finishes, so a load that throws leaves it false and the next
        /// Init tries again.
        /// </summary>
        private bool initialized = false;
        private DataManager dm;
        /// <summary>
        /// Named after the declaring type, found by reflection when the class is loaded.
        /// </summary>
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The nested class's static field is built the first time Instance reads it, so the shared
        /// object is made on demand and only once.
        /// </summary>
        private class Nested
        {
            internal static readonly GameDataSet instance = new GameDataSet();
        }
        /// <summary>
        /// Does no loading; every table stays null until Init runs LoadData.
        /// </summary>
        public GameDataSet()
        {
        }

        public static GameDataSet Instance
        {
            get { return Nested.instance; }
        }


        public void Init()
        {
            // Repeat calls return at once, so this object loads its tables only once.
            if (initialized)
                return;

            dm = DataManager.Instance;

            LoadData();

            initialized = true;
        }

        private void LoadData()
        {
            // This local shadows the dm field and reads DataManager.Instance directly.
            DataManager dm = DataManager.Instance;

            // Each block loads one container by path and builds new dictionaries from it,
            // replacing any earlier tables.
            HintDataContainer hintItemContainer = dm.Load<HintDataContainer>("Client/HintData");
            hintDataDictionary = new Dictionary<string, List<string>>();
            foreach (var item in hintItemContainer.HintItems)
            {
                // Repeated tags append to one list; for example, two rows tagged "x" give
                // hintDataDictionary["x"] two entries in file order.
                if (hintDataDictionary.ContainsKey(item.Tag))
                {
                    hintDataDictionary[item.Tag].Add(item.Description);
                }
                else
                {
                    hintDataDictionary.Add(item.Tag, new List<string>() { item.Description });
                }
            }

            PlayerLevelContainer playerLevelContainer = dm.Load<PlayerLevelContainer>("Common/PlayerLevelData");
            playerLevelDataDictionary = new Dictionary<int, PlayerLevelData>();
            foreach (var item in playerLevelContainer.PlayerLevelItems)
            {
                // Add throws on a second row with the same level, which stops LoadData before the
                // later tables are built.
                playerLevelDataDictionary.Add(item.Level, item);
            }


            AvatarContainer avatarContainer = dm.Load<AvatarContainer>("Common/AvatarData");
            avatarDataDictionary = new Dictionary<string, AvatarData>();
            headLabelDataDictionary = new Dictionary<string, AvatarData>();
            // Avatars and head labels come from one container but go into separate dictionaries,
            // so the same ItemID may appear in both.
            foreach (var item in avatarContainer.AvatarItems)
            {
                avatarDataDictionary.Add(item.ItemID, item);
            }

            foreach (var item in avatarContainer.HeadLabelItems)
            {
                headLabelDataDictionary.Add(item.ItemID, item);
            }

            AssetsContainer assetsContainer = dm.Load<AssetsContainer>("Common/AssetsData");
            assetsDataDictionary = new Dictionary<string, AssetsData>();
            foreach (var item in assetsContainer.AssetsItems)
            {
                assetsDataDictionary.Add(item.ItemID, item);
            }
            UnlockContainer unlockContainer = dm.Load<UnlockContainer>("Common/UnlockData");
            adUnlockDataDictionary = new Dictionary<string, AdUnlockData>();
            currencyUnlockDataDictionary = new Dictionary<string, CurrencyUnlockData>();
            kpiUnlockDataDictionary = new Dictionary<string, KPIUnlockData>();
            // The three unlock kinds share one container, and each is keyed by ItemID in its own
            // dictionary.
            foreach (var item in unlockContainer.AdUnlockItems)
            {
                adUnlockDataDictionary.Add(item.ItemID, item);
            }

            foreach (var item in unlockContainer.CurrencyUnlockItems)
            {
                currencyUnlockDataDictionary.Add(item.ItemID, item);
            }

            foreach (var item in unlockContainer.KPIUnlockItems)
            {
                kpiUnlockDataDictionary.Add(item.ItemID, item);
            }


            NameContainer nameContainer = dm.Load<NameContainer>("Common/Name");
            nameDataList = new List<string>();
            // Names are copied in order into a plain list; repeated names are kept.
            foreach (var item in nameContainer.NameDataItems)
            {
                nameDataList.Add(item);
            }

            GameRewardContainer gameRewardContainer = dm.Load<GameRewardContainer>("Common/GameRewardData");
            gameRewardDataDictionary = new Dictionary<int, GameRewardData>();
            soloRewardDataList = new List<SoloRewardData>();
            royaleRewardDataDictionary = new Dictionary<int, GameRewardData>();
            // Game and royale rewards are keyed by Rank, while solo rewards stay an unkeyed list
            // in file order.
            foreach (var item in gameRewardContainer.GameRewardItems)
            {
                gameRewardDataDictionary.Add(item.Rank, item);
            }

            foreach (var item in gameRewardContainer.SoloRewardItems)
            {
                soloRewardDataList.Add(item);
            }

            foreach (var item in gameRewardContainer.RoyaleRewardItems)
            {
                royaleRewardDataDictionary.Add(item.Rank, item);
            }

            GameSceneContainer gameSceneContainer = dm.Load<GameSceneContainer>("Common/GameSceneData");
            gameSceneDataDictionary = new Dictionary<string, GameSceneData>();
            foreach (var item in gameSceneContainer.GameSceneItems)
            {
                gameSceneDataDictionary.Add(item.ItemID, item);
            }

            HoleDataContainer holeDataContainer = dm.Load<HoleDataContainer>("Client/HoleData");
            holeDataDictionary = new Dictionary<int, HoleItemData>();
            royaleHoleDictionary = new Dictionary<int, HoleItemData>();
            soloHoleDictionary = new Dictionary<int, HoleItemData>();
            // Each mode's hole rows are keyed by Level, so the same level may appear once in each
            // of the three tables.
            foreach (var item in holeDataContainer.HoleItems)
            {
                holeDataDictionary.Add(item.Level, item);
            }

            foreach (var item in holeDataContainer.RoyaleHoleItems)
            {
                royaleHoleDictionary.Add(item.Level, item);
            }

            foreach (var item in holeDataContainer.SoloHoleItems)
            {
                soloHoleDictionary.Add(item.Level, item);
            }

            AdvertisementContainer advertisementContainer = dm.Load<AdvertisementContainer>("Common/AdvertisementData");
            advertisementItemDictionary = new Dictionary<string, AdvertisementItem>();
            advertisementItemCategoryDictionary = new Dictionary<AdCategory, AdvertisementItem>();
            // Each advertisement goes into both dictionaries, by ItemID and by Category.
            foreach (var item in advertisementContainer.AdvertisementItems)
            {
                advertisementItemDictionary.Add(item.ItemID, item);
                advertisementItemCategoryDictionary.Add(item.Category, item);
            }

            ProductContainer productContainer = dm.Load<ProductContainer>("Common/ProductData");
            productDataDictionary = new Dictionary<string, ProductData>();
            foreach (var item in productContainer.Products)
            {
                productDataDictionary.Add(item.productID, item);
            }

            KPIContainer kpiContainer = dm.Load<KPIContainer>("Common/KPIData");
            kpiDataDictionary = new Dictionary<KPIType, KPIConfig>();
            // Keyed by KPIType; GetKPIData and GetKPIConfig both read this table.
            foreach (var item in kpiContainer.configItems)
            {
                kpiDataDictionary.Add(item.Type, item);
            }


            MissionContainer missionContainer = dm.Load<MissionContainer>("Common/MissionData");
            unlockMissionDataDictionary = new Dictionary<int, UnlockMissionData>();
            achivementMissionDataDictionary = new Dictionary<int, AchievementMissionData>();
            dailyMissionDataDictionary = new Dictionary<int, DailyMissionData>();
            dailyMissionCategoryDataDictionary = new Dictionary<string, DailyMissionRandomCategory>();
            // Each mission kind gets its own dictionary keyed by MissionID, so different kinds may
            // reuse an ID; daily categories are keyed by CategoryID.
            foreach (var item in missionContainer.UnlockMissionItems)
            {
                unlockMissionDataDictionary.Add(item.MissionID, item);
            }
            foreach (var item in missionContainer.AchivementMissionItems)
            {
                achivementMissionDataDictionary.Add(item.MissionID, item);
            }
            foreach (var item in missionContainer.DailyMissionItems)
            {
                dailyMissionDataDictionary.Add(item.MissionID, item);
            }
            foreach (var item in missionContainer.DailyMissionCategoryItems)
            {
                dailyMissionCategoryDataDictionary.Add(item.CategoryID, item);
            }

            DailyRewardContainer dailyRewardContainer = dm.Load<DailyRewardContainer>("Common/DailyRewardData");
            dailyRewardDictionary = new Dictionary<int, DailyRewardData>();
            termlyRewardDictionary = new Dictionary<string, TermlyRewardData>();
            foreach (var item in dailyRewardContainer.DailyRewardItems)
            {
                // Every day listed in an item's Container maps to that item; an item whose
                // Container holds 1, 2 and 3 gives three keys to the same object, and a day listed
                // by two items throws.
                foreach (var day in item.Container)
                {
                    dailyRewardDictionary.Add(day, item);
                }
            }
            foreach (var item in dailyRewardContainer.TermlyRewardItems)
            {
                termlyRewardDictionary.Add(item.ItemID, item);
            }

            CollectWayContainer collectWayContainer = dm.Load<CollectWayContainer>("Common/CollectWayData");
            collectWayDictionary = new Dictionary<string, CollectWayData>();
            goToPanelWayDictionary = new Dictionary<string, GoToPanelWayData>();
            startGameWayDictionary = new Dictionary<string, StartGameWayData>();
            selectItemWayDictionary = new Dictionary<string, SelectItemWayData>();
            // The four way tables share one container and are each keyed by ItemID on their own.
            foreach (var item in collectWayContainer.CollectWayItems)
            {
                collectWayDictionary.Add(item.ItemID, item);
            }

            foreach (var item in collectWayContainer.GoToPanelWayItems)
            {
                goToPanelWayDictionary.Add(item.ItemID, item);
            }

            foreach (var item in collectWayContainer.StartGameWayItems)
            {
                startGameWayDictionary.Add(item.ItemID, item);
            }

            foreach (var item in collectWayContainer.SelectItemWayItems)
            {
                selectItemWayDictionary.Add(item.ItemID, item);
            }

            GachaBoxContainer gachaBoxContainer = dm.Load<GachaBoxContainer>("Common/GachaBoxData");
            gachaBoxCategoryDictionary = new Dictionary<string, GachaBoxCategory>();
            gachaBoxDictionary = new Dictionary<string, GachaBoxData>();
            gachaBoxCategoryDataDictionary = new Dictionary<string, List<GachaBoxData>>();
            // Categories are loaded first, but the grouping below does not check them, so a box
            // may name a CategoryID that has no category entry.
            foreach (var item in gachaBoxContainer.GachaBoxCategoryItems)
            {
                gachaBoxCategoryDictionary.Add(item.ItemID, item);
            }

            foreach (var item in gachaBoxContainer.GachaBoxItems)
            {
                gachaBoxDictionary.Add(item.ItemID, item);

                // A category's list is made with its first box, and later boxes append to it,
                // keeping file order.
                if (!gachaBoxCategoryDataDictionary.ContainsKey(item.CategoryID))
                {
                    gachaBoxCategoryDataDictionary.Add(item.CategoryID, new List<GachaBoxData>());
                }
                gachaBoxCategoryDataDictionary[item.CategoryID].Add(item);
            }
        }

        public CurrencyItemData GetCurrencyItemData(string itemID)
        {
            CurrencyItemData dataOut;
            if (!currencyItemDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        /// <summary>
        /// Picks one description for the tag at random; a missing tag logs a warning and, like an
        /// empty list, yields null.
        /// </summary>
        public string GetHintText(string tag)
        {
            List<string> dataOut;
            if (!this.hintDataDictionary.TryGetValue(tag, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", tag);
            }

            if (dataOut == null || dataOut.Count == 0)
            {
                return null;
            }

            // Random.Range with int bounds excludes the upper bound, so three hints give an index
            // of 0, 1 or 2.
            int randomIdx = UnityEngine.Random.Range(0, dataOut.Count);

            return dataOut[randomIdx];
        }

        public PlayerLevelData GetPlayerLevelData(int level)
        {
            PlayerLevelData dataOut;
            // On a miss TryGetValue leaves dataOut at its default, so the warning is logged and
            // that default is returned; a null key makes TryGetValue throw ArgumentNullException
            // instead.
            if (!playerLevelDataDictionary.TryGetValue(level, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", level);
            }

            return dataOut;
        }

        public AvatarData GetAvatarData(string itemID)
        {
            AvatarData dataOut;
            if (!avatarDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        /// <summary>
        /// Reads only head labels, not avatars, though both tables hold AvatarData.
        /// </summary>
        public AvatarData GetHeadLabelData(string itemID)
        {
            AvatarData dataOut;
            if (!headLabelDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        public AssetsData GetAssetsData(string itemID)
        {
            AssetsData dataOut;
            if (!assetsDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        /// <summary>
        /// Uses the same warn-then-return-default pattern, keyed by the scene's ItemID.
        /// </summary>
        public GameSceneData GetGameSceneData(string itemID)
        {
            GameSceneData dataOut;
            if (!gameSceneDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        public AdUnlockData GetAdUnlockData(string itemID)
        {
            AdUnlockData dataOut;
            if (!adUnlockDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        public CurrencyUnlockData GetCurrencyUnlockData(string itemID)
        {
            CurrencyUnlockData dataOut;
            if (!currencyUnlockDataDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        /// <summary>
        /// BattleRoyale reads the royale table, RootingGame the main hole table and every other
        /// mode the solo table; a missing level returns the default with no warning.
        /// </summary>
        public HoleItemData GetHoleData(int level, LevelMode mode)
        {
            HoleItemData dataOut;
            if (mode == LevelMode.BattleRoyale)
            {
                royaleHoleDictionary.TryGetValue(level, out dataOut);
                return dataOut;
            }
            else if (mode == LevelMode.RootingGame)
            {
                holeDataDictionary.TryGetValue(level, out dataOut);
                return dataOut;
            }
            else
            {
                soloHoleDictionary.TryGetValue(level, out dataOut);
                return dataOut;
            }
        }

        /// <summary>
        /// Returns the single item for the category, since LoadData allows at most one per
        /// category.
        /// </summary>
        public AdvertisementItem GetAdvertisementItemData(AdCategory category)
        {
            AdvertisementItem dataOut;
            if (!advertisementItemCategoryDictionary.TryGetValue(category, out dataOut))
            {
                logger.Warn("Invalid AdCategory {0}", category);
            }

            return dataOut;
        }

        /// <summary>
        /// Overload keyed by ItemID over the same advertisement items.
        /// </summary>
        public AdvertisementItem GetAdvertisementItemData(string itemID)
        {
            AdvertisementItem dataOut;
            if (!advertisementItemDictionary.TryGetValue(itemID, out dataOut))
            {
                logger.Warn("Invalid itemID {0}", itemID);
            }

            return dataOut;
        }

        /// <summary>
        /// Keyed by productID; on a miss it warns and returns the default.
        /// </summary>
        public ProductData GetProductData(string productID)
        {
            ProductData dataOut;
            if (!productDataDictionary.TryGetValue(productID, out dataOut))
            {
                logger.Warn("Invalid product ID {0}", productID);
            }

            return dataOut;
        }

        /// <summary>
        /// This getter and the ones after it return null explicitly after the warning.
        /// </summary>
        public KPIUnlockData GetKPIUnlockData(string unlockItem)
        {
            KPIUnlockData data;
            if(!kpiUnlockDataDictionary.TryGetValue(unlockItem, out data))
            {
                logger.Warn("Invalid unlock item id {0}", unlockItem);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Does the same lookup as GetKPIConfig; only the warning text differs.
        /// </summary>
        public KPIConfig GetKPIData(KPIType type)
        {
            KPIConfig data;
            if(!kpiDataDictionary.TryGetValue(type, out data))
            {
                logger.Warn("Invalid KPI type {0}", type);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Reads only unlock missions; achievement and daily missions have their own getters with
        /// separate ID spaces.
        /// </summary>
        public UnlockMissionData GetMissionData(int missionID)
        {
            UnlockMissionData data;
            if (!unlockMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid mission id {0}", missionID);
                return null;
            }
            return data;
        }

        public AchievementMissionData GetAchievementMissionData(int missionID)
        {
            AchievementMissionData data;
            if (!achivementMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid achivement mission id {0}", missionID);
                return null;
            }
            return data;
        }

        public DailyMissionData GetDailyMissionData(int missionID)
        {
            DailyMissionData data;
            if (!dailyMissionDataDictionary.TryGetValue(missionID, out data))
            {
                logger.Warn("Invalid daily mission id {0}", missionID);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Keyed by the category's CategoryID, not by a mission ID.
        /// </summary>
        public DailyMissionRandomCategory GetMissionRandomCategoryData(string itemID)
        {
            DailyMissionRandomCategory data;
            if (!dailyMissionCategoryDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid category id {0}", itemID);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Does the same lookup as GetKPIData.
        /// </summary>
        public KPIConfig GetKPIConfig(KPIType type)
        {
            KPIConfig data;
            if (!kpiDataDictionary.TryGetValue(type, out data))
            {
                logger.Warn("Invalid kpi type {0}", type);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Takes a day number as listed in the reward items' Containers; for example, day 2 returns
        /// the item whose Container holds 2.
        /// </summary>
        public DailyRewardData GetDailyRewardData(int day)
        {
            DailyRewardData data;
            if(!dailyRewardDictionary.TryGetValue(day, out data))
            {
                logger.Warn("Invalid day {0}", day);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Keyed by the termly reward's ItemID.
        /// </summary>
        public TermlyRewardData GetTermlyRewardData(string itemID)
        {
            TermlyRewardData data;
            if (!termlyRewardDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid termly id {0}", itemID);
                return null;
            }
            return data;
        }

        /// <summary>
        /// One of the four way tables from the same container; each is searched alone, so an ID
        /// found only in another way table misses here.
        /// </summary>
        public CollectWayData GetCollectWayData(string itemID)
        {
            CollectWayData data;
            if (!collectWayDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid collect way id {0}", itemID);
                return null;
            }
            return data;
        }

        public GoToPanelWayData GetGoToPanelWayData(string itemID)
        {
            GoToPanelWayData data;
            if (!goToPanelWayDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid go to panel way id {0}", itemID);
                return null;
            }
            return data;
        }

        public StartGameWayData GetStartGameWayData(string itemID)
        {
            StartGameWayData data;
            if (!startGameWayDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid start game way id {0}", itemID);
                return null;
            }
            return data;
        }

        public SelectItemWayData GetSelectItemWayData(string itemID)
        {
            SelectItemWayData data;
            if (!selectItemWayDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid select item way id {0}", itemID);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Returns the category record itself; the boxes in it come from GetGachaBoxCategoryData.
        /// </summary>
        public GachaBoxCategory GetGachaBoxCategory(string itemID)
        {
            GachaBoxCategory data;
            if (!gachaBoxCategoryDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid gacha box category id {0}", itemID);
                return null;
            }
            return data;
        }

        public GachaBoxData GetGachaBoxData(string itemID)
        {
            GachaBoxData data;
            if (!gachaBoxDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid gacha box id {0}", itemID);
                return null;
            }
            return data;
        }

        /// <summary>
        /// Returns the list stored in the table, so a caller that changes it changes what later
        /// calls see. A category with no boxes gives null here even when GetGachaBoxCategory knows
        /// it.
        /// </summary>
        public List<GachaBoxData> GetGachaBoxCategoryData(string itemID)
        {
            List<GachaBoxData> data;
            if (!gachaBoxCategoryDataDictionary.TryGetValue(itemID, out data))
            {
                logger.Warn("Invalid gacha box catagery id {0}", itemID);
                return null;
            }
            return data;
        }
    }
}
