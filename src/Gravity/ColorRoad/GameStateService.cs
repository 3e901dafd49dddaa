using Gravity;
using System;

namespace Gravity.ColorRoad
{
    public enum CurrencyType
    {
        Gold,
        Diamond,
        CNY,
        Soul,
    }

    public enum BuyStaminaType
    {
        None,
        Stamina,
        StaminaLimit,
    }

    /// <summary>
    /// Flag values are powers of two so several popups can be combined with a bitwise OR, for
    /// example 1 | 4 equals 5.
    /// </summary>
    [Flags]
    public enum BeginGamePopItem
    {
        None = 0,
        VIPPopItem = 1,
        NoticePopItem = 2,
        SignInPopItem = 4,
    }

    public enum AdCategory
    {
        None,
        Revive,
        Reward,
        LevelFail,
        LevelSuccess,
        BackGame,
        DailyReward,
        PauseGame,
        ExitGame,
        GameSplash,
        MainMenuBanner,
        ChangeName,
        StartGemePowerUp,
        GachaBox,
        AchivementBanner,
        OpenAchivement,
    }

    /// <summary>
    /// The order follows an ad item's lifecycle, from counting down to counted down to finished.
    /// </summary>
    public enum AdsItemSate
    {
        CountDown,
        CountDownComplete,
        Finish,
    }

    public enum CollectWayType
    {
        GoToPanel,
        StartGame,
        SelectItem,
    }
}
