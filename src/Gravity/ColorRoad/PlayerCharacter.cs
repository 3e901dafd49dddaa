using System;
using System.Collections.Generic;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The client's mirror of the player: PlayerMsg holds what the server last pushed (null before
    /// the first push).
    /// </summary>
    public class PlayerCharacter
    {
        public static PlayerCharacter Instance { get; } = new PlayerCharacter();

        public PlayerMessage PlayerMsg { get; private set; }

        private PlayerCharacter()
        {
            ClientService.Instance.PushPlayerDataEvent += OnPushPlayerData;
        }

        private void OnPushPlayerData(NetBuffer buffer)
        {
            if (PlayerMsg == null)
            {
                PlayerMsg = new PlayerMessage();
            }
            PlayerMsg.Deserialize(buffer);
        }

        public DateTime LastStartGameTime
        {
            get { return PlayerMsg == null ? DateTime.MinValue : PlayerMsg.LastStartGameTime; }
        }

        public long Gold
        {
            get { return PlayerMsg.Gold; }
        }

        public int Level
        {
            get { return PlayerMsg.Level; }
        }

        public int TotalExp
        {
            get { return PlayerMsg.TotalExp; }
        }

        /// <summary>
        /// The experience that completes the current level; a float, as the screens divide by it.
        /// </summary>
        public float NextLevelExp
        {
            get { return GameDataSet.Instance.GetPlayerLevelData(Level).Experience; }
        }

        public string CurrentAvatar
        {
            get { return PlayerMsg.CurrentAvatar; }
        }

        /// <summary>
        /// Null while unset: the wire gives an unset name back as "".
        /// </summary>
        public string PlayerName
        {
            get { return string.IsNullOrEmpty(PlayerMsg.Username) ? null : PlayerMsg.Username; }
        }

        public int SignInDays
        {
            get { return PlayerMsg.SignInDays; }
        }

        public DateTime LastSignInTime
        {
            get { return PlayerMsg.LastSignInTime; }
        }

        public string GetRandomName()
        {
            List<string> names = GameDataSet.Instance.nameDataList;
            return names[UnityEngine.Random.Range(0, names.Count)];
        }
    }
}
