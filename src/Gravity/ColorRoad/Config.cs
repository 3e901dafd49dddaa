/*
 * Holds fixed game tuning values as constants that other code reads by name, covering item and
 * heart limits, revive costs, account rules, gacha box costs and rewards, and display format
 * strings. Because these are public const fields, their values are copied into any calling
 * assembly at compile time, so a change needs those callers rebuilt.
 */
using System;

namespace Gravity.ColorRoad
{
    public static class Config
    {
        public const int MaxItemCount = 9999;

        public const int MaxDailyHeartContainerBuyCount = 10;

        public const int MaxHeartCapacity = 99;

        public const int ReviveCost = 0;

        public const int ReviveCostCNY = 2;

        public const int FreeReviveLevel = 2;

        public const int StoryLevelReviveMaxCount = 30000;

        public const int SequenceGachaBoxCount = 10;

        //解锁恶棍之击
        public const int UnlockCrushStoryLevel = 8;

        /// <summary>
        /// TimeSpan cannot be a const, so this one value is static readonly and is set once when
        /// the class is first used.
        /// </summary>
        public static readonly TimeSpan HeartRefillTime = TimeSpan.FromMinutes(6);



        public const string defaultIcon = "Icon_juese_touxiang_1";

        public const int LadderGroupRankEnd = 49;

        public const int MaxMailCapacity = 30;

        public const int DefaultHeartBuyCount = 3;

        public const int MaxDailyRewardDays = 7;

        public const int MaxSkillConfigCount = 7;

        public const int MaxEndlessGachabox = 4;

        public const int MaxOpenGachaboxAmount = 1;

        public const int EndlessUseHesrt = 30;


        

        public const float BackButtonAdsP = 0.5f;

        public const int WeeksCardValidity = 7;

        //最少账号长度
        public const int AccountMinLength = 6;
        //最少密码长度
        public const int PasswordMinLength = 8;

        //钻石复活费用
        public const int ReviveCostDiamond = 25;

        public const int FragmentStackNumber = 10;

        public const int MaxInventoryCellCount = 30;

        public const int AlchemyGlodCost = 20;

        public const int CostContainer = 45;

        /// <summary>
        /// Format string with one placeholder, {0}, filled through string.Format.
        /// </summary>
        public const string NewWeaponComposeMessageDes = "你解锁了{0}的掉落！";
        /// <summary>
        /// Rich-text template with three placeholders: {0} is the quad name, {1} the text color and
        /// {2} the visible text.
        /// </summary>
        public const string InShopIconDes = "<color=\"#00000000\"><quad name={0} size=70 /></color><color={1}>{2}</color>";

        public const int NormalRewardSpan = 5;

        public const int VirtualHeadCount = 4;
        public const int VirtualHeadContainerCount = 200;

        public const string playerDefaultName = "高手请改名";

        public const int dailyFreeTermlyAvatarTimes = 3;

        public const int dailyFreeGachaBoxTimes = 2;


        public const int gachaBoxCost = 30;

        /// <summary>
        /// At 60 this equals two gachaBoxCost payments of 30 each.
        /// </summary>
        public const int gachaBoxAdCurrencyReward = 60;

		
		
    }

}
