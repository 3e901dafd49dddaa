/*
 * Declares game-data requests, from account and tutorial state to settlements, rewards, item
 * unlocks and selections. Many have a same-named Reply callback in IClientService. Some do not,
 * including ClaimSignInReward, RefreshDailyFirstCloseTermlyPanelState, SatrtGame, ClaimReward and
 * UpdateObjectiveState.
 */
using Gravity;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Request sent from client.
    /// Use for client-server network communication mode.
    /// Use for client-local server communication mode.
    /// Server implements this interface to process the request.
    /// </summary>
    public interface IServerService
    {
        void CreateAccount(string username, string password);
        void Login(string username, string password);
        void Logout();
        void SetUsername(string username);
        void SetUserIcon(string icon);

        //Data
        void GetPlayerData();
        void GetInventoryData();
        void GetStateData();
        /// <summary>
        /// The doubleReward flag also appears on SoloGameOverSettlement and BattleRoyaleStatistic,
        /// and ClaimSignInReward takes a similar doubleSignIn flag.
        /// </summary>
        void GameOverSettlement(int rank, bool doubleReward);
        void UnlockItems(string itemID, ItemType itemType, int count);
        void SelectPlayerAvatar(string itemId);
        void ClaimNormalReward(int count);
        void SetTutorialState(int stateCount);
        void GetTutorialState();
        void SetTutorialFlag(uint flag);
        void GetTutorialFlag();
        void ChangePlayerFlag(string flagName);
        void SoloGameOverSettlement(int progressID, bool doubleReward);
        void BattleRoyaleStatistic(int rankID, bool doubleReward);
        void ClaimDailyReward();
        void ClaimSignInReward(bool doubleSignIn);
        void ClaimTermlyReward(string itemID, ItemType itemType, int count);
        void RefreshTermlyState();
        void RefreshDailyFirstCloseTermlyPanelState();
        void RandomVirtualHead();
        /// <summary>
        /// Takes the same KPIType and int pair as IObjective.ReceiveEvent, so these values can be
        /// passed straight to objectives such as Mission.
        /// </summary>
        void UpdateObjectiveState(KPIType type, int value);
        void SatrtGame(string sceneID);
        void ClaimFreeTermlyAvatar();
        void ClaimMissionReward(int missionID, MissionType type);
        void OpenGachaBox();
        void ClaimReward(string itemID, ItemType itemType, int count);
        void SelectPlayerHeadLabel(string itemId);
    }
}
