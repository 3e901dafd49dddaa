/*
 * Wraps a PlayerMessage that stores profile, currency, level, avatar, sign-in, reward-timing and
 * gacha-count values for one player. Every property reads straight from that message, and every
 * setter sends the change through SetProperty with its own index. GetMessageBuffer serializes the
 * whole message into an outgoing Lidgren message. Unlike Inventory and State, this class has no
 * Deserialize, so values reach it only through its setters.
 */
using Lidgren.Network;
using System;


namespace Gravity.ColorRoad
{
    /// <summary>
    /// Property indices run 0 through 24 in declaration order; a new property needs an unused index
    /// so that no two setters pass SetProperty the same one.
    /// </summary>
    public class Player : MarkableObject
	{
		

		public string UserID
		{ 
			get { return message.UserID; }
			set { SetProperty ( message.UserID, value, x => message.UserID = x, 0 ); }
		}
		public string Username
		{ 
			get { return message.Username; }
			set { SetProperty ( message.Username, value, x => message.Username = x, 1 ); }
		}
		public string UserIcon
		{
			get { return message.UserIcon; }
			set { SetProperty ( message.UserIcon, value, x => message.UserIcon = x, 2 ); }
		}
		/// <summary>
		/// Gold and Diamond are long, so balances are not limited to the int range that the level
		/// and experience fields use.
		/// </summary>
		public long Gold
		{ 
			get { return message.Gold; }
			set { SetProperty ( message.Gold, value, x => message.Gold = x, 3 ); }
		}
		public long Diamond
		{ 
			get { return message.Diamond; }
			set { SetProperty ( message.Diamond, value, x => message.Diamond = x, 4 ); }
		}
		public int Level
		{ 
			get { return message.Level; }
			set { SetProperty ( message.Level, value, x => message.Level = x, 5 ); }
		}
		/// <summary>
		/// CurrentLevelExp and TotalExp are stored as two separate fields, and nothing here keeps
		/// them consistent with each other or with Level.
		/// </summary>
		public int CurrentLevelExp
		{ 
			get { return message.CurrentLevelExp; }
			set { SetProperty ( message.CurrentLevelExp, value, x => message.CurrentLevelExp = x, 6 ); }
		}
		public int TotalExp
		{ 
			get { return message.TotalExp; }
			set { SetProperty ( message.TotalExp, value, x => message.TotalExp = x, 7 ); }
		}
		public string CurrentAvatar
		{ 
			get { return message.CurrentAvatar; }
			set { SetProperty ( message.CurrentAvatar, value, x => message.CurrentAvatar = x, 8 ); }
		}
		public string CurrentHeadLabel
		{
			get { return message.CurrentHeadLabel; }
			set { SetProperty ( message.CurrentHeadLabel, value, x => message.CurrentHeadLabel = x, 9 ); }
		}
		public string CurrentSceneId 
		{
			get { return message.CurrentSceneId; }
			set { SetProperty ( message.CurrentSceneId, value, x => message.CurrentSceneId = x, 10 ); }
		}
		/// <summary>
		/// For a reference-type value, changing the object returned by this getter alters the
		/// stored data without going through SetProperty.
		/// </summary>
		public VirtualHeadData VirtualHeadIcons
		{
			get { return message.VirtualHeadIcons; }
			set { SetProperty ( message.VirtualHeadIcons, value, x => message.VirtualHeadIcons = x, 11 ); }
		}
		/// <summary>
		/// Each DateTime property is stored exactly as it is given; nothing here converts it to
		/// local or UTC time.
		/// </summary>
		public DateTime LastRewardTime
		{
			get { return message.LastRewardTime; }
			set { SetProperty ( message.LastRewardTime, value, x => message.LastRewardTime = x, 12 ); }
		}
		public string FlagName
		{
			get { return message.FlagName; }
			set { SetProperty ( message.FlagName, value, x => message.FlagName = x, 13 ); }
		}
		
		public DateTime LastSignInTime
		{
			get { return message.LastSignInTime; }
			set { SetProperty ( message.LastSignInTime, value, x => message.LastSignInTime = x, 14 ); }
		}
		
		public int SignInDays
		{
			get { return message.SignInDays; }
			set { SetProperty ( message.SignInDays, value, x => message.SignInDays = x, 15 ); }
		}

		public DateTime LastTermlyRewardTime
		{
			get { return message.LastTermlyRewardTime; }
			set { SetProperty ( message.LastTermlyRewardTime, value, x => message.LastTermlyRewardTime = x, 16 ); }
		}
		
		public DateTime LastStartGameTime
		{
			get { return message.LastStartGameTime; }
			set { SetProperty ( message.LastStartGameTime, value, x => message.LastStartGameTime =x, 17 ); }
		}

		
		public bool DailyFirstCloseTermlyPanel
		{
			get { return message.DailyFirstCloseTermlyPanel; }
			set { SetProperty ( message.DailyFirstCloseTermlyPanel, value, x => message.DailyFirstCloseTermlyPanel = x, 18 ); }
		}
		
		/// <summary>
		/// GachaBoxTimes and FreeTermlyTimes are plain counters; no limit from Config is enforced
		/// in these setters.
		/// </summary>
		public int GachaBoxTimes
		{
			get { return message.GachaBoxTimes; }
			set { SetProperty ( message.GachaBoxTimes, value, x => message.GachaBoxTimes = x, 19 ); }
		}

		public int FreeTermlyTimes
		{
			get { return message.FreeTermlyTimes; }
			set { SetProperty ( message.FreeTermlyTimes, value, x => message.FreeTermlyTimes = x, 20 ); }
		}

		public DateTime NextFreeTermlyTime
		{
			get { return message.NextFreeTermlyTime; }
			set { SetProperty ( message.NextFreeTermlyTime, value, x => message.NextFreeTermlyTime = x, 21 ); }
		}

		public string LastGameUsedAvatarName
		{
			get { return message.LastGameUsedAvatarName; }
			set { SetProperty ( message.LastGameUsedAvatarName, value, x => message.LastGameUsedAvatarName = x, 22 ); }
		}

		
		/// <summary>
		/// Stored as a TimeSpan, so the duration is kept as a length of time, not a point in time.
		/// </summary>
		public TimeSpan DailyLastGameDuration
		{
			get { return message.DailyLastGameDuration; }
			set { SetProperty ( message.DailyLastGameDuration, value, x => message.DailyLastGameDuration = x, 23 ); }
		}
		
		
		public bool DoubleSignInReward
		{
			get { return message.DoubleSignInReward; }
			set { SetProperty ( message.DoubleSignInReward, value, x => message.DoubleSignInReward = x, 24 ); }
		}
		
	    
		/// <summary>
		/// Declared after the properties but set in the constructor, so it is never null when a
		/// property is read.
		/// </summary>
		private PlayerMessage message;
		

		public Player ( )
		{
			message = new PlayerMessage ( );
		}
		
		/// <summary>
		/// Same pattern as Inventory: a message is created from NetworkCore.Instance.Client and the
		/// whole PlayerMessage is written into it.
		/// </summary>
		public NetBuffer GetMessageBuffer( )
		{
			NetOutgoingMessage netBuffer = NetworkCore.Instance.Client.CreateMessage ( );

			message.Serialize ( netBuffer );
			
			return netBuffer;
		}

	}
}
