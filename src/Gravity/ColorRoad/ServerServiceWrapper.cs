/*
 * Offers the same request calls as the server service but defers them instead of sending at once.
 * Each method captures its arguments in a closure that calls the inner service and enqueues it on
 * writeQueue. GetQueue passes both queue fields by reference to Utility.Swap and returns
 * readQueue. If Swap exchanges them, the consumer gets every pending action in call order, while
 * new calls fill the other queue. The inner service is called only when the consumer runs the
 * actions it took from GetQueue.
 */
using System;
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    public class ServerServiceWrapper : IServerService
    {
        private static readonly ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Receives the deferred calls; these lambdas always invoke it, never a queued copy.
        /// </summary>
        private IServerService serverService;
        /// <summary>
        /// Two queues let callers keep adding actions while the consumer works through the batch it
        /// took.
        /// </summary>
        private Queue<Action> readQueue;
        private Queue<Action> writeQueue;

        public ServerServiceWrapper(IServerService serverService)
        {
            this.serverService = serverService;

            writeQueue = new Queue<Action>();
            readQueue = new Queue<Action>();
        }

        public void CreateAccount(string username, string password)
        {
            // The lambda captures username and password as they are now, so later changes by the
            // caller do not affect the queued call.
            SendMessage(() => serverService.CreateAccount(username, password));
        }

        public void Login(string username, string password)
        {
            SendMessage(() => serverService.Login(username, password));
        }

        public void Logout()
        {
            // Example: Logout() then GetPlayerData() queues two actions, and GetQueue returns them
            // in that order.
            SendMessage(() => serverService.Logout());
        }

        public void SetUsername(string username)
        {
            SendMessage(() => serverService.SetUsername(username));
        }

        public void SetUserIcon(string icon)
        {
            SendMessage(() => serverService.SetUserIcon(icon));
        }

        public void GetPlayerData()
        {
            SendMessage(() => serverService.GetPlayerData());
        }

        public void GetInventoryData()
        {
            SendMessage(() => serverService.GetInventoryData());
        }

        public void GetStateData()
        {
            SendMessage(() => serverService.GetStateData());
        }

        public void GameOverSettlement(int rank, bool doubleReward)
        {
            SendMessage(() => serverService.GameOverSettlement(rank, doubleReward));
        }

        public void UnlockItems(string itemID, ItemType itemType, int count)
        {
            SendMessage(() => serverService.UnlockItems(itemID, itemType, count));
        }

        public void SelectPlayerAvatar(string itemId)
        {
            SendMessage(() => serverService.SelectPlayerAvatar(itemId));
        }

        public void ClaimNormalReward(int count)
        {
            SendMessage(() => serverService.ClaimNormalReward(count));
        }

        public void SetTutorialState(int stateCount)
        {
            SendMessage(() => serverService.SetTutorialState(stateCount));
        }

        public void GetTutorialState()
        {
            SendMessage(() => serverService.GetTutorialState());
        }

        public void SetTutorialFlag(uint flag)
        {
            SendMessage(() => serverService.SetTutorialFlag(flag));
        }

        public void GetTutorialFlag()
        {
            SendMessage(() => serverService.GetTutorialFlag());
        }

        public void ChangePlayerFlag(string flagName)
        {
            SendMessage(() => serverService.ChangePlayerFlag(flagName));
        }

        public void SoloGameOverSettlement(int progressID, bool doubleReward)
        {
            SendMessage(() => serverService.SoloGameOverSettlement(progressID, doubleReward));
        }

        public void BattleRoyaleStatistic(int rankID, bool doubleReward)
        {
            SendMessage(() => serverService.BattleRoyaleStatistic(rankID, doubleReward));
        }

        public void ClaimDailyReward()
        {
            SendMessage(() => serverService.ClaimDailyReward());
        }

        public void ClaimSignInReward(bool doubleSignIn)
        {
            SendMessage(() => serverService.ClaimSignInReward(doubleSignIn));
        }

        public void ClaimTermlyReward(string itemID, ItemType itemType, int count)
        {
            SendMessage(() => serverService.ClaimTermlyReward(itemID, itemType, count));
        }

        public void RefreshTermlyState()
        {
            SendMessage(() => serverService.RefreshTermlyState());
        }

        public void RefreshDailyFirstCloseTermlyPanelState()
        {
            SendMessage(() => serverService.RefreshDailyFirstCloseTermlyPanelState());
        }

        public void RandomVirtualHead()
        {
            SendMessage(() => serverService.RandomVirtualHead());
        }

        public void UpdateObjectiveState(KPIType type, int value)
        {
            SendMessage(() => serverService.UpdateObjectiveState(type, value));
        }

        public void SatrtGame(string sceneID)
        {
            SendMessage(() => serverService.SatrtGame(sceneID));
        }

        public void ClaimFreeTermlyAvatar()
        {
            SendMessage(() => serverService.ClaimFreeTermlyAvatar());
        }

        public void ClaimMissionReward(int missionID, MissionType type)
        {
            SendMessage(() => serverService.ClaimMissionReward(missionID, type));
        }

        public void OpenGachaBox()
        {
            SendMessage(() => serverService.OpenGachaBox());
        }

        public void ClaimReward(string itemID, ItemType itemType, int count)
        {
            SendMessage(() => serverService.ClaimReward(itemID, itemType, count));
        }

        public void SelectPlayerHeadLabel(string itemId)
        {
            SendMessage(() => serverService.SelectPlayerHeadLabel(itemId));
        }

        /// <summary>
        /// Only queues the action; nothing reaches the server until a consumer takes the queue and
        /// invokes it.
        /// </summary>
        public void SendMessage(Action action)
        {
            writeQueue.Enqueue(action);
        }

        /// <summary>
        /// Drain the returned queue before calling again; otherwise the leftover actions could come
        /// back as the write queue and run after newer ones.
        /// </summary>
        public Queue<Action> GetQueue()
        {
            Utility.Swap(ref writeQueue, ref readQueue);
            return readQueue;
        }
    }
}
