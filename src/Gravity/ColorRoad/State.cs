/*
 * Wraps a StateMessageEx holding daily reward, achievement mission and daily mission dictionaries,
 * with SetProperty indices 0 to 2. Two tutorial values sit beside it as plain auto-properties.
 */
using Lidgren.Network;
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
	public class State : MarkableObject
	{
		public Dictionary<int, DailyRewardItem> DailyRewardItems
		{ 
			get { return message.DailyRewardItems; }
			set { SetProperty ( message.DailyRewardItems, value, x => message.DailyRewardItems = x, 0 ); }
		}

		/// <summary>
		/// These auto-properties live outside the message, so GetMessageBuffer does not include
		/// them.
		/// </summary>
		public int TutorialState { get; set; }
		public uint TutorialFlag { get; set; }

		private StateMessageEx message;

		public State()
		{
			message = new StateMessageEx ();

		}
		
		public NetBuffer GetMessageBuffer ( )
		{
			NetOutgoingMessage netBuffer = NetworkCore.Instance.Client.CreateMessage ( );

			message.Serialize ( netBuffer );

			return netBuffer;
		}

		/// <summary>
		/// Only adds a day that is missing: calling with day 3 and state A, then day 3 and state B,
		/// leaves state A. The insert changes the dictionary in place without going through the
		/// setter.
		/// </summary>
		public void AddDailyRewardItem ( int day, DailyRewardState state )
		{
			DailyRewardItem dailyRewardItem;

			if ( !DailyRewardItems.TryGetValue ( day, out dailyRewardItem ))
			{
				dailyRewardItem = new DailyRewardItem ()
				{
					Day = day,
					State = state
				};

				DailyRewardItems.Add ( day, dailyRewardItem);
			}
		}
		
		public Dictionary<int, MissionItem> AchivementMissionItems
		{
			get { return message.AchivementMissionItems; }
			set { SetProperty ( message.AchivementMissionItems, value, x => message.AchivementMissionItems = x, 1 ); }
		}
		
		public Dictionary<int, MissionItem> DailyMissionItems
		{
			get { return message.DailyMissionItems; }
			set { SetProperty ( message.DailyMissionItems, value, x => message.DailyMissionItems = x, 2 ); }
		}
		

		public void Reset()
		{
		}
	}
}
