/*
 * Keeps unlock, mission and termly item dictionaries inside a single InventoryMessageEx and
 * exposes them as properties whose setters go through SetProperty. AddUnlockItem counts down how
 * many more grants an item needs before it unlocks. GetMessageBuffer and Deserialize move the
 * whole wrapped message to and from a Lidgren NetBuffer.
 */
using System.Collections.Generic;
using System.Reflection;
using Lidgren.Network;


namespace Gravity.ColorRoad
{
    public class Inventory : MarkableObject
    {
	    
		private static readonly ILogger logger = new UnityLogger ( MethodBase.GetCurrentMethod ( ).DeclaringType );

		private InventoryMessageEx message;

		/// <summary>
		/// Each setter passes SetProperty the current value, the new value, a lambda that stores it
		/// and an index unique within this class (0, 1, 2).
		/// </summary>
		public Dictionary<string, UnlockItem> UnlockItems
		{
			get { return message.UnlockItems; }
			set { SetProperty ( message.UnlockItems, value, x => message.UnlockItems = x, 0 ); }
		}
		
		public Dictionary<int, MissionItem> MissionItems
		{
			get { return message.MissionItems; }
			set { SetProperty ( message.MissionItems , value, x => message.MissionItems = x, 1 ); }
		}

		public Dictionary<string, TermlyItem> TermlyItems
		{
			get { return message.TermlyItems; }
			set { SetProperty ( message.TermlyItems, value, x => message.TermlyItems = x, 2 ); }
		}
		

		public Inventory()
		{
			message = new InventoryMessageEx ( );
		}

        public int CurrentCellCount()
		{
			return 0;
		}
		    
        /// <summary>
        /// unlockCount is read only when the item is new; later calls just decrement. With
        /// unlockCount 3 the first call leaves 2, the next leaves 1, and the third reaches 0,
        /// setting IsUnlock and IsNew. Once unlocked, calls return the item unchanged.
        /// </summary>
        public UnlockItem AddUnlockItem(string itemID,int unlockCount)
		{
		
			if (UnlockItems.ContainsKey(itemID))
			{
				var unlockItem = UnlockItems[itemID];
				if(unlockItem.IsUnlock)
				return unlockItem;
				
				unlockItem.UnlockRemainTimes--;
				
				if (unlockItem.UnlockRemainTimes == 0)
				{ 
					unlockItem.IsUnlock = true;
					unlockItem.IsNew = true;
				}
					
				return unlockItem;
				
			}
			var tmpUnlockItem = new UnlockItem()
			{
				ItemID = itemID,
				UnlockRemainTimes = unlockCount,
				IsUnlock = false
			};
				
			tmpUnlockItem.UnlockRemainTimes--;
				
			if (tmpUnlockItem.UnlockRemainTimes == 0)
			{
				tmpUnlockItem.IsUnlock = true;
				tmpUnlockItem.IsNew = true;
			}
			
			// This changes the dictionary the getter returned, so the UnlockItems setter and its
			// SetProperty call are not used.
			UnlockItems.Add(itemID,tmpUnlockItem);
			return tmpUnlockItem;
		}
		

		public NetBuffer GetMessageBuffer( )
		{
			// Needs NetworkCore.Instance.Client to exist, because the outgoing message is created
			// from it before the wrapped message is written into it.
			NetOutgoingMessage netBuffer = NetworkCore.Instance.Client.CreateMessage ( );

			message.Serialize ( netBuffer );
			
			return netBuffer;
		}

		public void Deserialize ( NetBuffer buffer )
		{
			message.Deserialize ( buffer );
		}

		public void Clear()
		{
			
		}
    }
}
