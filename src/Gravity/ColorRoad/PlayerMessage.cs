/*
 * Carries the player's profile, currencies, level progress, timers and flags between the two ends
 * as one flat record. Serialize writes the fields in declared order, and Deserialize reads them
 * back in exactly that order. DateTime and TimeSpan values travel as Int64 tick counts. The head
 * icons travel as a count followed by that many ints. No field is tagged, so adding, removing or
 * reordering one means editing both methods the same way.
 */
using System;
using Lidgren.Network;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// The player's wire format: all 25 fields every time, in Player's index order. A null string
    /// is read back as "".
    /// </summary>
    public class PlayerMessage : IMessage
    {
        public string UserID { get; set; }
        public string Username { get; set; }
        public string UserIcon { get; set; }
        public long Gold { get; set; }
        public long Diamond { get; set; }
        public int Level { get; set; }
        public int CurrentLevelExp { get; set; }
        public int TotalExp { get; set; }
        public string CurrentAvatar { get; set; }
        public string CurrentHeadLabel { get; set; }
        public string CurrentSceneId { get; set; }
        /// <summary>
        /// This starts with an empty index list, so a new message serializes its head icons as a
        /// zero count.
        /// </summary>
        public VirtualHeadData VirtualHeadIcons { get; set; } = new VirtualHeadData();
        public DateTime LastRewardTime { get; set; }
        public string FlagName { get; set; }
        public DateTime LastSignInTime { get; set; }
        public int SignInDays { get; set; }
        public DateTime LastTermlyRewardTime { get; set; }
        public DateTime LastStartGameTime { get; set; }
        public bool DailyFirstCloseTermlyPanel { get; set; }
        public int GachaBoxTimes { get; set; }
        public int FreeTermlyTimes { get; set; }
        public DateTime NextFreeTermlyTime { get; set; }
        public string LastGameUsedAvatarName { get; set; }
        public TimeSpan DailyLastGameDuration { get; set; }
        public bool DoubleSignInReward { get; set; }

        public void Serialize(NetBuffer buffer)
        {
            buffer.Write(UserID);
            buffer.Write(Username);
            buffer.Write(UserIcon);
            buffer.Write(Gold);
            buffer.Write(Diamond);
            buffer.Write(Level);
            buffer.Write(CurrentLevelExp);
            buffer.Write(TotalExp);
            buffer.Write(CurrentAvatar);
            buffer.Write(CurrentHeadLabel);
            buffer.Write(CurrentSceneId);
            // The count goes first so that Deserialize knows how many ints to read; with three
            // icons the stream holds 3 and then the three indices.
            buffer.Write(VirtualHeadIcons.headIconsIndex.Count);
            foreach (int index in VirtualHeadIcons.headIconsIndex)
            {
                buffer.Write(index);
            }
            // Each DateTime is written as its Ticks and rebuilt with new DateTime(ticks).
            // DateTime.MinValue writes 0 and reads back as MinValue, but the Kind comes back
            // Unspecified.
            buffer.Write(LastRewardTime.Ticks);
            buffer.Write(FlagName);
            buffer.Write(LastSignInTime.Ticks);
            buffer.Write(SignInDays);
            buffer.Write(LastTermlyRewardTime.Ticks);
            buffer.Write(LastStartGameTime.Ticks);
            buffer.Write(DailyFirstCloseTermlyPanel);
            buffer.Write(GachaBoxTimes);
            buffer.Write(FreeTermlyTimes);
            buffer.Write(NextFreeTermlyTime.Ticks);
            buffer.Write(LastGameUsedAvatarName);
            // A TimeSpan is written as its ticks: 90 seconds is 900,000,000 ticks and reads back
            // as the same duration.
            buffer.Write(DailyLastGameDuration.Ticks);
            buffer.Write(DoubleSignInReward);
        }

        /// <summary>
        /// Each read has to match the type and position of its write. Reading a long where an int
        /// was written shifts every later field, and no error shows where that happened.
        /// </summary>
        public void Deserialize(NetBuffer buffer)
        {
            UserID = buffer.ReadString();
            Username = buffer.ReadString();
            UserIcon = buffer.ReadString();
            Gold = buffer.ReadInt64();
            Diamond = buffer.ReadInt64();
            Level = buffer.ReadInt32();
            CurrentLevelExp = buffer.ReadInt32();
            TotalExp = buffer.ReadInt32();
            CurrentAvatar = buffer.ReadString();
            CurrentHeadLabel = buffer.ReadString();
            CurrentSceneId = buffer.ReadString();
            // A fresh holder is made on each read so that indices from an earlier read of the same
            // message are not appended to. This matters when one message object is refilled by
            // repeated pushes.
            VirtualHeadIcons = new VirtualHeadData();
            for (int count = buffer.ReadInt32(); count > 0; count--)
            {
                VirtualHeadIcons.headIconsIndex.Add(buffer.ReadInt32());
            }
            LastRewardTime = new DateTime(buffer.ReadInt64());
            FlagName = buffer.ReadString();
            LastSignInTime = new DateTime(buffer.ReadInt64());
            SignInDays = buffer.ReadInt32();
            LastTermlyRewardTime = new DateTime(buffer.ReadInt64());
            LastStartGameTime = new DateTime(buffer.ReadInt64());
            DailyFirstCloseTermlyPanel = buffer.ReadBoolean();
            GachaBoxTimes = buffer.ReadInt32();
            FreeTermlyTimes = buffer.ReadInt32();
            NextFreeTermlyTime = new DateTime(buffer.ReadInt64());
            LastGameUsedAvatarName = buffer.ReadString();
            DailyLastGameDuration = new TimeSpan(buffer.ReadInt64());
            DoubleSignInReward = buffer.ReadBoolean();
        }
    }
}
