/*
 * Runs the game's server-side rules on the device itself. Each public request checks its input,
 * changes the shared player, inventory and state objects, writes them back with the Save methods,
 * pushes them to the client with the Sync methods, and then raises a reply on clientService. Init
 * must run first, because it loads those three objects, the game data and the time service;
 * clientService is not assigned in this class, so it must be set before any request arrives.
 * BeginGame then rebuilds the mission objectives in objectiveManager, which reward and unlock
 * paths feed with KPI events, and schedules the midnight reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Lidgren.Network;
using Newtonsoft.Json;

using Gravity.Platform;

namespace Gravity.ColorRoad
{
	/// <summary>
	/// Successful request handlers here end in the same order: change the in-memory data, save it,
	/// sync it, then raise the reply event. Failure paths reply at once and usually return before
	/// any save.
	/// </summary>
	public class LocalServerService : IServerService
	{
		public LocalServerService ()
		{
		}


		#region Inventory

		#region IServerService

		/// <summary>
		/// Checks run in this order: a non-empty ID, existing reward data, the referenced item not
		/// already permanently unlocked, today's free count under the limit, and the cooldown
		/// having passed. The last two failures are reported through the free-termly-avatar event
		/// with no item. itemType and count are not read.
		/// </summary>
		public void ClaimTermlyReward(string itemID, ItemType itemType, int count)
		{
			if (string.IsNullOrEmpty (itemID)) 
			{
				clientService.RaiseReplyClaimTermlyRewardEvent (InventoryResult.InvalidItemID);
				return;
			}
				
			TermlyRewardData termlyRewardData = gameData.GetTermlyRewardData (itemID);
			if (termlyRewardData == null) 
			{
				clientService.RaiseReplyClaimTermlyRewardEvent (InventoryResult.InvalidItemID);
				return;
			}

			// The ownership check uses ItemRef.ItemID, the permanent item. TermlyItems, by
			// contrast, is keyed by the reward ID itself.
			if (inventory.UnlockItems.ContainsKey (termlyRewardData.ItemRef.ItemID)) 
			{
				clientService.RaiseReplyClaimTermlyRewardEvent (InventoryResult.AlreadyBought);
				return;
			}

			if (player.FreeTermlyTimes >= Config.dailyFreeTermlyAvatarTimes) 
			{
				clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.MaxCaimedTimes, null);
				return;
			}

			DateTime now = TimeUtility.Now ();
			if (player.NextFreeTermlyTime > now) 
			{
				clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.CountDownTimeNotReach, null);
				return;
			}

			TermlyItem termlyItem;
			// For example, a claim at 10:00 with a TermlyTime of 2 hours gives an unlock time of
			// 12:00. The same 2 hours becomes the cooldown before the next free claim.
			DateTime unLockTime = now + termlyRewardData.TermlyTime;
			// A repeat claim of the same reward reuses its entry, pushing the unlock time forward
			// and setting the state to OnTime. A first claim adds a New entry that links back to
			// the permanent item through RefID.
			if (inventory.TermlyItems.TryGetValue (itemID, out termlyItem)) 
			{
				termlyItem.UnlockTime = unLockTime;
				termlyItem.State = TermlyState.OnTime;
			} else 
			{
				termlyItem = new TermlyItem 
				{
					ItemID = itemID,
					RefID = termlyRewardData.ItemRef.ItemID,
					State = TermlyState.New,
					UnlockTime = unLockTime
				};
				inventory.TermlyItems.Add (itemID, termlyItem);
			}

			++player.FreeTermlyTimes;
			player.NextFreeTermlyTime = now + termlyRewardData.TermlyTime;

			objectiveManager.PostEvent (KPIType.ClaimedTermlyAvatar, 1);

			// All three objects change on this path: the inventory gains the termly item, the
			// player gains the count and cooldown, and the state changes through the KPI event.
			SaveInventory ();
			SaveState ();
			SavePlayer ();

			SyncInventory ();
			SyncState ();
			SyncPlayer ();

			clientService.RaiseReplyClaimTermlyRewardEvent (InventoryResult.Success);
		}

		/// <summary>
		/// Uses the same daily-limit and cooldown gates as ClaimTermlyReward. It then makes a
		/// weighted random pick among avatar termly rewards whose item is not yet permanently
		/// unlocked. On success the reply carries the chosen reward key.
		/// </summary>
		public void ClaimFreeTermlyAvatar()
		{
			if (player.FreeTermlyTimes >= Config.dailyFreeTermlyAvatarTimes) 
			{
				clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.MaxCaimedTimes, null);
				return;
			}

			DateTime now = TimeUtility.Now ();
			if (player.NextFreeTermlyTime > now) 
			{
				clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.CountDownTimeNotReach, null);
				return;
			}

			// These two lists are parallel: the range for termlyRewardDataKey[i] starts at
			// termlyRewardRangeStarts[i]. The running total becomes the exclusive upper bound of
			// the roll.
			List<string> termlyRewardDataKey = new List<string> ();
			List<int> termlyRewardRangeStarts = new List<int> ();
			int termlyRewardWeightTotal = 0;
			foreach (KeyValuePair<string, TermlyRewardData> pair in gameData.termlyRewardDictionary) 
			{
				if (pair.Value.ItemRef.ItemType != ItemType.Avatar) 
				{
					continue;
				}

				if (inventory.UnlockItems.ContainsKey (pair.Value.ItemRef.ItemID)) 
				{
					continue;
				}

				termlyRewardDataKey.Add (pair.Key);
				termlyRewardRangeStarts.Add (termlyRewardWeightTotal);

				termlyRewardWeightTotal += pair.Value.Weight;
			}

			// When every avatar reward is already unlocked, or none are configured, the reply is
			// AlreadyBought.
			if (termlyRewardDataKey.Count == 0) 
			{
				clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.AlreadyBought, null);
				return;
			}
				
			// Each entry in termlyRewardRangeStarts is the start of that key's range, so scanning
			// from the end finds the first start at or below randomValue. For example, weights 5,
			// 3 and 2 give starts 0, 5 and 8 with a total of 10. A roll of 6 picks index 1.
			// Random.Range excludes the top, so the roll is 0..total-1.
			int randomValue = UnityEngine.Random.Range (0, termlyRewardWeightTotal);
			int resultIndex = 0;
			// When entries share a start because one has zero weight, the scan from the end
			// returns the later one. For example, weights 5, 0 and 3 give starts 0, 5 and 5; rolls
			// 5 to 7 pick index 2, so index 1 is never chosen.
			for (int i = termlyRewardRangeStarts.Count - 1; i >= 0; --i) 
			{
				if (randomValue >= termlyRewardRangeStarts [i]) 
				{
					resultIndex = i;
					break;
				}
			}

			TermlyRewardData termlyResultData = gameData.GetTermlyRewardData (termlyRewardDataKey [resultIndex]);

			TermlyItem termlyItem;
			DateTime unLockTime = now + termlyResultData.TermlyTime;
			// The result is keyed by the reward's own ItemID, so a reward won twice extends the
			// existing entry instead of adding a duplicate key.
			if (inventory.TermlyItems.TryGetValue (termlyResultData.ItemID, out termlyItem)) 
			{
				termlyItem.UnlockTime = unLockTime;
				termlyItem.State = TermlyState.OnTime;
			} else 
			{
				termlyItem = new TermlyItem 
				{
					ItemID = termlyResultData.ItemID,
					RefID = termlyResultData.ItemRef.ItemID,
					State = TermlyState.New,
					UnlockTime = unLockTime
				};
				inventory.TermlyItems.Add (termlyResultData.ItemID, termlyItem);
			}
			++player.FreeTermlyTimes;
			player.NextFreeTermlyTime = now + termlyResultData.TermlyTime;

			objectiveManager.PostEvent (KPIType.ClaimedTermlyAvatar, 1);

			SaveInventory ();
			SaveState ();
			SavePlayer ();

			SyncInventory ();
			SyncState ();
			SyncPlayer ();

			clientService.RaiseClaimFreeTermlyAvatarEvent (InventoryResult.Success, termlyRewardDataKey [resultIndex]);
		}

		/// <summary>
		/// Grants without any check and raises no reply. AddRewardToBag ignores every item type
		/// except Currency, Avatar and HeadLabel.
		/// </summary>
		public void ClaimReward(string itemID, ItemType itemType, int count)
		{
			AddRewardToBag (itemID, itemType, count);

			SavePlayer ();
			SaveInventory ();

			SyncPlayer ();
			SyncInventory ();
		}

		/// <summary>
		/// An entry that exists but is not yet unlocked, such as an ad unlock with views remaining,
		/// may continue. VerifyUnlock raises its own failure reply, so the method returns silently
		/// after it. The GameScene case changes nothing but still saves, syncs and replies Success.
		/// count is not read.
		/// </summary>
		public void UnlockItems(string itemID, ItemType itemType, int count)
		{
			if (string.IsNullOrEmpty (itemID)) 
			{
				clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemID, itemID, itemType);
				return;
			}

			UnlockItem unlockItem;
			// TryGetValue leaves unlockItem null when the ID is absent, and the null check covers
			// that case.
			inventory.UnlockItems.TryGetValue (itemID, out unlockItem);
			if (unlockItem != null && unlockItem.IsUnlock) 
			{
				clientService.RaiseReplyUnlockItemsEvent (InventoryResult.AlreadyBought, itemID, itemType);
				return;
			}

			switch (itemType) 
			{
			case ItemType.Avatar:
			case ItemType.HeadLabel:
				// Avatars and head labels share the AvatarData shape; only the lookup table
				// differs.
				AvatarData avatarData = itemType == ItemType.Avatar ? gameData.GetAvatarData (itemID) : gameData.GetHeadLabelData (itemID);
				if (avatarData == null) 
				{
					clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemID, itemID, itemType);
					return;
				}

				if (!VerifyUnlock (avatarData.UnlockItemID, avatarData.UnlockType, itemID, itemType)) 
				{
					return;
				}

				// SpendUnlockCost does not null-check its lookups. It relies on VerifyUnlock, just
				// above, having confirmed that the unlock data exists.
				SpendUnlockCost (avatarData.UnlockItemID, avatarData.UnlockType, itemID);
				break;
			case ItemType.GameScene:
				break;
			case ItemType.SceneAssets:
			case ItemType.Building:
			case ItemType.Car:
			case ItemType.Equipment:
			case ItemType.Person:
				// All five asset item types share one table, assetsData, looked up by item ID
				// alone.
				AssetsData assetsData = gameData.GetAssetsData (itemID);
				if (assetsData == null) 
				{
					clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemID, itemID, itemType);
					return;
				}

				if (!VerifyUnlock (assetsData.UnlockItemID, assetsData.UnlockType, itemID, itemType)) 
				{
					return;
				}

				SpendUnlockCost (assetsData.UnlockItemID, assetsData.UnlockType, itemID);
				break;
			default:
				clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemType, itemID, itemType);
				return;
			}

			SavePlayer ();
			SaveInventory ();
			SaveState ();

			SyncPlayer ();
			SyncInventory ();
			SyncState ();

			clientService.RaiseReplyUnlockItemsEvent (InventoryResult.Success, itemID, itemType);
		}
		#endregion
		/// <summary>
		/// Clears only the daily count. NextFreeTermlyTime is left alone, so a running cooldown
		/// still applies after the reset.
		/// </summary>
		private void ResetTermlyAvatarTimes()
		{
			player.FreeTermlyTimes = 0;

			SavePlayer ();
			SyncPlayer ();
		}

		/// <summary>
		/// A non-null handle means a midnight countdown is already scheduled.
		/// DailyResetCountdownTask relies on it to avoid scheduling twice.
		/// </summary>
		private IEnumerator dailyResetTask = null;
		private void DailyResetCountdownTask()
		{
			if (dailyResetTask != null) 
			{
				return;
			}

			// The delay runs to the next local midnight. If now is 22:30, midnight on tomorrow's
			// date minus now gives 1 hour 30 minutes.
			DateTime now = TimeUtility.Now ();
			DateTime tomorrow = now.AddDays (1);
			DateTime nextMidnight = new DateTime (tomorrow.Year, tomorrow.Month, tomorrow.Day);

			dailyResetTask = timeService.CreateScheduledAction (OnDailyReset, nextMidnight - now);
			timeService.StartTask (dailyResetTask);
		}

		/// <summary>
		/// The handle is stopped and cleared before DailyResetCountdownTask is called at the end.
		/// Otherwise the non-null guard would block the next day's countdown, and the reset would
		/// run only once per session.
		/// </summary>
		private void OnDailyReset()
		{	
			DailyReset ();

			timeService.StopTask (dailyResetTask);
			dailyResetTask = null;

			SaveInventory ();
			SavePlayer ();
			SaveState ();

			SyncInventory ();
			SyncPlayer ();
			SyncState ();

			DailyResetCountdownTask ();
		}

		/// <summary>
		/// The handle is non-null while a play-time countdown is pending. It is cleared only when
		/// that countdown fires.
		/// </summary>
		private IEnumerator dailyGameTimeMissionTask = null;
		private void DailyGameTimeMissionResetCountdownTask(int missionTargetValue)
		{
			if (dailyGameTimeMissionTask != null) 
			{
				return;
			}

			// The target is read as minutes. For a target of 30 with 12 minutes already played
			// today, the remaining time is 18 minutes. That time is counted on the wall clock from
			// when BeginGame schedules it.
			TimeSpan targetTimeSpan = new TimeSpan (0, missionTargetValue, 0);
			TimeSpan restTime = targetTimeSpan - player.DailyLastGameDuration;

			dailyGameTimeMissionTask = timeService.CreateScheduledAction (OnDailyGameTimeMissionReset, restTime);
			timeService.StartTask (dailyGameTimeMissionTask);
		}

		/// <summary>
		/// When the countdown fires, the target of the first GameTime daily mission found is posted
		/// as a GameTime KPI value, which credits the whole target at once.
		/// </summary>
		private void OnDailyGameTimeMissionReset()
		{
			dailyGameTimeMissionTask = null;
			// This stays 0 if no GameTime daily mission is configured, so the event then posts 0.
			int targetValue = 0;
			foreach (KeyValuePair<int, DailyMissionData> pair in gameData.dailyMissionDataDictionary) 
			{
				if (pair.Value.Type == KPIType.GameTime) 
				{
					targetValue = pair.Value.TargetValue;
					break;
				}
			}
			objectiveManager.PostEvent (KPIType.GameTime, targetValue);

			SaveState ();
			SyncState ();
		}

		/// <summary>
		/// Adds the time since LastStartGameTime to today's play time. This happens only when the
		/// first GameTime mission in the data is among today's daily missions. The loop stops at
		/// that first GameTime entry either way. EndGame saves the result.
		/// </summary>
		private void CaculateGameDurationOnEndGame()
		{
			foreach (KeyValuePair<int, DailyMissionData> pair in gameData.dailyMissionDataDictionary) 
			{
				if (pair.Value.Type != KPIType.GameTime) 
				{
					continue;
				}

				if (state.DailyMissionItems.ContainsKey (pair.Value.MissionID)) 
				{
					DateTime now = TimeUtility.Now ();
					TimeSpan duration = now - player.LastStartGameTime;
					player.DailyLastGameDuration += duration;
				}

				break;
			}

		}
		/// <summary>
		/// Allows one sign-in per calendar day. The day claimed is SignInDays + 1. For example,
		/// with reward days 1 to 7 and SignInDays 6, day 7 is claimed; the next day asks for day 8,
		/// which is above the highest key, so the reply is AlreadyClaimed.
		/// </summary>
		public void ClaimDailyReward()
		{
			DateTime now = TimeUtility.Now ();
			if (TimeUtility.IsSameDay (player.LastSignInTime, now)) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			int claimDay = player.SignInDays + 1;

			// maxDay is the largest configured day key. It stays 0 for an empty table, and then
			// every claim is refused.
			int maxDay = 0;
			foreach (KeyValuePair<int, DailyRewardData> pair in gameData.dailyRewardDictionary) 
			{
				if (pair.Key > maxDay) 
				{
					maxDay = pair.Key;
				}
			}

			if (claimDay > maxDay) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			DailyRewardData rewardData = gameData.GetDailyRewardData (claimDay);

			// this case is not posiable
			if (rewardData == null) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			foreach (Reward reward in rewardData.Rewards) 
			{
				switch (reward.ItemType) 
				{					
				case ItemType.Currency:
					AddGold (reward.Amount);
					break;
				case ItemType.HeadLabel:
				case ItemType.Avatar:
					// An avatar or head label that is already owned ends the request with
					// AlreadyGainedAvatar before the sign-in is recorded.
					if (!inventory.UnlockItems.ContainsKey (reward.ItemID)) 
					{
						AddUnlockItemToInventory (reward.ItemID);
					} else 
					{
						clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyGainedAvatar, null);
						return;
					}
					break;						
				}
			}

			objectiveManager.PostEvent (KPIType.DailySignIn, 1);

			// The sign-in time and count are recorded only after every reward in the list has been
			// applied.
			player.LastSignInTime = now;
			player.SignInDays = claimDay;
			state.AddDailyRewardItem (claimDay, DailyRewardState.AlreadyClaimed);

			SaveState ();
			SavePlayer ();
			SaveInventory ();

			SyncState ();
			SyncPlayer ();
			SyncInventory ();

			RewardReplyMessage rlm = new RewardReplyMessage()
			{
				Rewards = rewardData.Rewards
			};


			clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.Success, rlm);

		}

		/// <summary>
		/// Refused while DoubleSignInReward is set, and this class only sets that flag to true. If
		/// today is not yet signed, this performs the sign-in with gold doubled. If it is, today's
		/// reward day is granted again at the single amount without moving the count. doubleSignIn
		/// is not read.
		/// </summary>
		public void ClaimSignInReward(bool doubleSignIn)
		{
			if (player.DoubleSignInReward) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			bool brokenSign = false;
			int claimDay = player.SignInDays + 1;
			DateTime now = TimeUtility.Now ();
			if (TimeUtility.IsSameDay (player.LastSignInTime, now)) 
			{
				brokenSign = true;
				// On an already-signed day, the claim repeats the last signed day, SignInDays,
				// instead of the next one.
				claimDay = player.SignInDays;
			}

			int maxDay = 0;
			foreach (KeyValuePair<int, DailyRewardData> pair in gameData.dailyRewardDictionary) 
			{
				if (pair.Key > maxDay) 
				{
					maxDay = pair.Key;
				}
			}

			if (claimDay > maxDay) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			DailyRewardData rewardData = gameData.GetDailyRewardData (claimDay);

			// this case is not posiable
			if (rewardData == null) 
			{
				clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.AlreadyClaimed, null);
				return;
			}

			foreach (Reward reward in rewardData.Rewards) 
			{
				switch (reward.ItemType) 
				{					
				case ItemType.Currency:
					// For a 50-gold reward, a fresh sign-in adds 100 and a same-day claim adds 50.
					AddGold (brokenSign ? reward.Amount : reward.Amount * 2);
					break;
				case ItemType.HeadLabel:
				case ItemType.Avatar:
					// Any avatar or head-label reward on the claimed day ends the request with
					// SignBroken. Gold from entries earlier in the list has already been added by
					// then.
					clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.SignBroken, null);
					return;											
				}
			}

			// Only a fresh sign-in advances the streak and posts DailySignIn. The double flag is
			// set in both cases.
			if (!brokenSign) 
			{
				objectiveManager.PostEvent (KPIType.DailySignIn, 1);
				player.LastSignInTime = now;
				player.SignInDays = claimDay;
				state.AddDailyRewardItem (claimDay, DailyRewardState.AlreadyClaimed);
			}
			player.DoubleSignInReward = true;

			SaveState ();
			SavePlayer ();
			SaveInventory ();

			SyncState ();
			SyncPlayer ();
			SyncInventory ();

			RewardReplyMessage rlm = new RewardReplyMessage()
			{
				Rewards = rewardData.Rewards
			};


			clientService.RaiseReplyClaimDailyRewardEvent (DailyRewardResult.Success, rlm);
		}
			
		/// <summary>
		/// Marks termly items whose time has passed as OverTime, then stores and pushes the
		/// inventory.
		/// </summary>
		public void RefreshTermlyState()
		{
			VerifyTermlyData ();

			SaveInventory ();
			SyncInventory ();
		}

		/// <summary>
		/// Sets the flag once per day. BeginGame clears it when a new calendar day starts.
		/// </summary>
		public void RefreshDailyFirstCloseTermlyPanelState()
		{
			if (player.DailyFirstCloseTermlyPanel) 
			{
				return;
			}

			player.DailyFirstCloseTermlyPanel = true;

			SavePlayer ();
			SyncPlayer ();
		}

		/// <summary>
		/// Posts ChangeAndUseAvatar only when the avatar differs from the one used in the previous
		/// game, then records the current avatar and scene. The start time is stamped in BeginGame,
		/// not here.
		/// </summary>
		public void SatrtGame(string sceneID)
		{
			if(player.LastGameUsedAvatarName != player.CurrentAvatar)
			{
				objectiveManager.PostEvent (KPIType.ChangeAndUseAvatar, 1);
			}
			player.LastGameUsedAvatarName = player.CurrentAvatar;
			player.CurrentSceneId = sceneID;

			SavePlayer ();
			SaveState ();
			SyncPlayer ();
			SyncState ();
		}
			
		/// <summary>
		/// Keeps exactly Config.VirtualHeadCount head indices. If any stored index is above 199,
		/// the whole list is cleared and refilled. An exact count replies with the stored list
		/// without saving. A shorter list is topped up with distinct random indices below
		/// Config.VirtualHeadContainerCount.
		/// </summary>
		public void RandomVirtualHead()
		{
			List<int> virtualIndex = new List<int> ();
			VirtualHeadData virtualHead = new VirtualHeadData ();

			foreach(int element in player.VirtualHeadIcons.headIconsIndex)
			{
				if(element > 199)
				{
					player.VirtualHeadIcons.headIconsIndex.Clear();
					break;
				}
			}
			int element_count = player.VirtualHeadIcons.headIconsIndex.Count;
			if(element_count == Config.VirtualHeadCount)
			{
				clientService.RaiseReplyRandomVirtualHeadEvent (InventoryResult.Success, player.VirtualHeadIcons);
				return;
			}
			else if(element_count > Config.VirtualHeadCount)
			{
				player.VirtualHeadIcons.headIconsIndex.RemoveRange(3, element_count - Config.VirtualHeadCount);
			}
			else
			{
				RandomVirtualIndex(Config.VirtualHeadCount, Config.VirtualHeadContainerCount, ref player.VirtualHeadIcons.headIconsIndex);
			}

			player.VirtualHeadIcons.headIconsIndex.AddRange(virtualIndex);

			SavePlayer ();
			SyncPlayer ();

			clientService.RaiseReplyRandomVirtualHeadEvent (InventoryResult.Success, player.VirtualHeadIcons);
		}

		#region Private Function
		/// <summary>
		/// Grants the avatar rewards from each day already signed on days of type Avatar.
		/// AddUnlockItemToInventory skips owned items, so repeat calls in BeginGame add nothing.
		/// </summary>
		private void VerifyDailyReward()
		{
			if (player.SignInDays == 0) 
			{
				return;
			}
			// Day keys run from 1 to SignInDays, matching the claimDay numbering used by the
			// sign-in methods.
			for (int i = 1; i <= player.SignInDays; ++i) 
			{
				DailyRewardData rewardData = gameData.GetDailyRewardData (i);
				if (rewardData == null)
				{
					continue;
				}
				if (rewardData.Type != DailyRewardType.Avatar)
				{
					continue;
				}
				foreach (Reward r in rewardData.Rewards) 
				{
					if (r.ItemType != ItemType.Avatar) 
					{
						continue;
					}

					AddUnlockItemToInventory (r.ItemID);	
				}
			}

			SaveInventory ();
			SyncInventory ();
		}

		/// <summary>
		/// Appends distinct random values below maxContainer until the list holds count values. It
		/// makes at most 100 draws, so a small pool cannot loop forever. With count 3 and
		/// maxContainer 2, it stops at two values once the draws run out.
		/// </summary>
		private void RandomVirtualIndex(int count, int maxContainer, ref List<int> container) 
		{
			if(count == 0)
			{
				return;
			}
			int attemptsLeft = 100; 
			while (attemptsLeft > 0) 
			{
				attemptsLeft--;
				if (container.Count >= count) 
				{
					break;
				}
				int random = UnityEngine.Random.Range (0, maxContainer);
				if (container.Contains (random)) 
				{
					continue;
				}
				container.Add (random);
			}
		}

		/// <summary>
		/// Only moves items to OverTime once their UnlockTime has passed. Entries are never
		/// removed, and an expired entry changes state again only when a new claim refreshes it.
		/// </summary>
		private void VerifyTermlyData()
		{
			DateTime now = TimeUtility.Now ();
			foreach (KeyValuePair<string, TermlyItem> pair in inventory.TermlyItems) 
			{
				if (now > pair.Value.UnlockTime) 
				{
					pair.Value.State = TermlyState.OverTime;
				}
			}
		}

		/// <summary>
		/// Checks only Currency and Ad unlocks. Every other unlock type passes. On failure it
		/// raises the unlock reply itself, so callers just return. A CNY price always passes,
		/// because CanAfford returns true for it.
		/// </summary>
		private bool VerifyUnlock(string unlockID, UnlockType unlcokType, string itemID, ItemType itemType)
		{
			switch (unlcokType) 
			{
			case UnlockType.Currency:
				CurrencyUnlockData curencyUnlockData = gameData.GetCurrencyUnlockData (unlockID);
				if (curencyUnlockData == null) {
					clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemID, itemID, itemType);
					return false;
				}

				if (!CanAfford(curencyUnlockData.CurrencyType, curencyUnlockData.count)) {
					clientService.RaiseReplyUnlockItemsEvent (InventoryResult.NotEnoughGold, itemID, itemType);
					return false;
				}
				break;
			case UnlockType.Ad:
				AdUnlockData adUnlockDaata = gameData.GetAdUnlockData (unlockID);
				if (adUnlockDaata == null) {
					clientService.RaiseReplyUnlockItemsEvent (InventoryResult.InvalidItemID, itemID, itemType);
					return false;
				}

				break;
			}

			return true;
		}

		/// <summary>
		/// Currency unlocks charge the price and unlock at once. Ad unlocks pass the configured
		/// times to inventory.AddUnlockItem, and KPI events follow only if the returned item
		/// reports IsUnlock. Other unlock types charge and grant nothing here.
		/// </summary>
		private void SpendUnlockCost(string unlockID, UnlockType unlcokType, string itemID)
		{
			switch (unlcokType) 
			{
			case UnlockType.Currency:
				CurrencyUnlockData curencyUnlockData = gameData.GetCurrencyUnlockData (unlockID);
				Spend (curencyUnlockData.CurrencyType, curencyUnlockData.count);

				AddUnlockItemToInventory (itemID);					
				break;
			case UnlockType.Ad:

				AdUnlockData adUnlockDaata = gameData.GetAdUnlockData (unlockID);

				UnlockItem unlockItem = inventory.AddUnlockItem (itemID, adUnlockDaata.times);

				if (unlockItem.IsUnlock) 
				{
					if (gameData.avatarDataDictionary.ContainsKey (itemID)) 
					{
						objectiveManager.PostEvent (KPIType.UnlockNewAvatar, 1);
						CaculateUnlockAvatarCount ();
					} 
					else if (gameData.headLabelDataDictionary.ContainsKey (itemID)) 
					{
						objectiveManager.PostEvent (KPIType.UnlockNewHeadLable, 1);
					}
					else if (gameData.gameSceneDataDictionary.ContainsKey (itemID)) 
					{
						CaculateUnlockSceneCount ();
					}
				}

				break;

			}
		}

		/// <summary>
		/// Grants every avatar, head label and asset whose unlock type is Default. Because
		/// AddUnlockItemToInventory ignores owned IDs, BeginGame can run this each session.
		/// </summary>
		private void VerifyDefaultUnlockItemToInventory()
		{
			foreach (KeyValuePair<string, AvatarData> pair in gameData.avatarDataDictionary) 
			{
				if (pair.Value.UnlockType != UnlockType.Default) 
				{
					continue;
				}

				AddUnlockItemToInventory (pair.Key);
			}

			foreach (KeyValuePair<string, AvatarData> pair in gameData.headLabelDataDictionary) 
			{
				if (pair.Value.UnlockType != UnlockType.Default) 
				{
					continue;
				}

				AddUnlockItemToInventory (pair.Key);
			}

			foreach (KeyValuePair<string, AssetsData> pair in gameData.assetsDataDictionary) 
			{
				if (pair.Value.UnlockType != UnlockType.Default) 
				{
					continue;
				}

				AddUnlockItemToInventory (pair.Key);
			}
		}

		/// <summary>
		/// Does nothing for an ID already present, which makes every caller idempotent. A new entry
		/// is fully unlocked with nothing remaining, and the KPI posted depends on which data table
		/// holds the ID; asset IDs post nothing. Each call saves and syncs state, so loops write
		/// once per new item.
		/// </summary>
		private void AddUnlockItemToInventory(string itemID)
		{
			if (inventory.UnlockItems.ContainsKey (itemID)) 
			{
				return;
			}

			UnlockItem newUnlockItem = new UnlockItem
			{
				ItemID = itemID,
				IsNew = false,
				IsUnlock = true,
				UnlockRemainTimes = 0
			};
			inventory.UnlockItems.Add (itemID, newUnlockItem);

			if (gameData.avatarDataDictionary.ContainsKey (itemID)) 
			{
				objectiveManager.PostEvent (KPIType.UnlockNewAvatar, 1);
				CaculateUnlockAvatarCount ();
			} 
			else if (gameData.headLabelDataDictionary.ContainsKey (itemID)) 
			{
				objectiveManager.PostEvent (KPIType.UnlockNewHeadLable, 1);
			}
			else if (gameData.gameSceneDataDictionary.ContainsKey (itemID)) 
			{
				CaculateUnlockSceneCount ();
			}

			SaveState ();
			SyncState ();
		}
		#endregion
		#endregion

		#region State
		/// <summary>
		/// Defaults to Offline, the first enum member. Only the login and logout handlers change
		/// it.
		/// </summary>
		NetworkMode networkMode;
		public NetworkMode Mode 
		{
			get 
			{
				return networkMode;
			}
		}
		public event Action NetworkModeChanged;

		/// <summary>
		/// Only reads the network singleton; no handlers are attached.
		/// </summary>
		private void InitRemote()
		{			
			ClientNetworkService networkService = ClientNetworkService.Instance;
		}

		private void ClearRemote()
		{
			ClientNetworkService networkService = ClientNetworkService.Instance;
			if (networkService != null) 
			{
			}

		}
		#endregion


		#region GamePlay
		/// <summary>
		/// Values above 1 are clamped to 1; zero and negatives are stored as given. The state is
		/// saved but not synced, and the reply carries the stored value.
		/// </summary>
		public void SetTutorialState(int stateCount)
		{
			if (stateCount > 1) 
			{
				stateCount = 1;
			}
			state.TutorialState = stateCount;

			SaveState ();

			clientService.RaiseReplySetTutorialStateEvent (MissionResult.Success, state.TutorialState);
		}

		public void GetTutorialState()
		{
			clientService.RaiseReplyGetTutorialStateEvent (state.TutorialState);
		}

		/// <summary>
		/// The whole flag word is replaced, not merged with the previous bits.
		/// </summary>
		public void SetTutorialFlag(uint flag)
		{
			state.TutorialFlag = flag;

			SaveState ();

			clientService.RaiseReplySetTutorialFlagEvent (MissionResult.Success, state.TutorialFlag);
		}

		public void GetTutorialFlag()
		{
			clientService.RaiseReplyGetTutorialFlagEvent (state.TutorialFlag);
		}
		#endregion

		#region IServerService
		/// <summary>
		/// Null until the first login creates a new message object.
		/// </summary>
		public GameStateMessage GameStateMessage
		{
			get
			{
				return gameStateMessage;
			}
		}

		GameStateMessage gameStateMessage;

		public AccountMessage AccountMessage
		{
			get
			{
				return accountMessage;
			}
		}

		AccountMessage accountMessage;

		public event Action MessageCreated;
		/// <summary>
		/// The logger is shared by all instances, and the currency methods use it to report bad
		/// amounts and types.
		/// </summary>
		private static readonly ILogger logger = new UnityLogger (typeof(LocalServerService));

		/// <summary>
		/// Returns the instance held by the nested class, which is built the first time this getter
		/// runs.
		/// </summary>
		public static LocalServerService Instance 
		{
			get
			{
				return LocalServerService.Nested.instance;
			}
		}

		/// <summary>
		/// The order matters. The database must load before the Find calls read from it, and the
		/// game data must be initialized before InitIAP reads its product table. The session
		/// handlers attached here are detached again in Shutdown.
		/// </summary>
		public void Init()
		{
			random = new System.Random (Utility.GenerateRandomInt32 ());
			objectiveManager = new ObjectiveManager();

			database = DatabaseService.Instance;
			bool newDB = database.Load ();

			gameData = GameDataSet.Instance;
			gameData.Init ();
			GameDataSet.Instance.Init ();

			timeService = TimeService.Instance;

			player = database.FindPlayer ();
			inventory = database.FindInventory ();
			state = database.FindState ();

			if (newDB) 
			{
			}

			ConnectionController.Instance.SessionController.LoggedIn += new Action (SessionController_LoggedIn);
			ConnectionController.Instance.SessionController.LoggedOut += new Action (SessionController_LoggedOut);

			InitRemote ();
			InitIAP();
		}

		public void Shutdown()
		{
			ConnectionController connectionController = ConnectionController.Instance;
			if (connectionController != null && connectionController.SessionController != null) {
				// Removing a newly created delegate works because delegates compare equal when
				// they share the same target and method.
				ConnectionController.Instance.SessionController.LoggedIn -= new Action (SessionController_LoggedIn);
				ConnectionController.Instance.SessionController.LoggedOut -= new Action (SessionController_LoggedOut);
			}

			ClearRemote ();

			objectiveManager = null;
			gameData = null;
			database.Shutdown ();
		}

		/// <summary>
		/// Replaces both message objects and raises MessageCreated before any data request goes
		/// out, so listeners see the new objects first. The mode switches to Online only after the
		/// requests are sent.
		/// </summary>
		void SessionController_LoggedIn ()
		{
			gameStateMessage = new GameStateMessage ();
			accountMessage = new AccountMessage ();

			// An event with no subscribers is null, so it is checked before it is invoked.
			if (MessageCreated != null) 
			{
				MessageCreated ();
			}

			ClientNetworkService.Instance.ServerService.GetGameStateData ();
			ClientNetworkService.Instance.ServerService.GetAccountData ();
			ClientNetworkService.Instance.ServerService.GetMailboxData ();
			ClientNetworkService.Instance.ServerService.GetSocialData ();
			ClientNetworkService.Instance.ServerService.GetPopup ();

			networkMode = NetworkMode.Online;

			if (NetworkModeChanged != null) 
			{
				NetworkModeChanged ();
			}
		}

		void SessionController_LoggedOut()
		{
			networkMode = NetworkMode.Offline;

			if (NetworkModeChanged != null) 
			{
				NetworkModeChanged ();
			}
		}

		/// <summary>
		/// Seeded from Utility.GenerateRandomInt32 in Init. Only the daily mission draw uses it;
		/// the other random picks use UnityEngine.Random.
		/// </summary>
		System.Random random;

		/// <summary>
		/// Starts a session. On a new calendar day it clears today's play time, runs the daily
		/// reset and reopens the termly panel flag. It then stamps the start time, repairs the
		/// inventory, rebuilds missions and schedules the midnight countdown, before saving and
		/// syncing all three objects.
		/// </summary>
		public void BeginGame()
		{
			DateTime now = TimeUtility.Now ();
						
			// Only a null flag gets the fixed default name; an empty string is kept as it is.
			if (player.FlagName == null) 
			{
				player.FlagName = "ICON_qizi_1";
			}

			if (string.IsNullOrEmpty (player.LastGameUsedAvatarName)) 
			{
				player.LastGameUsedAvatarName = player.CurrentAvatar;
			}

			// The new-day test reads PlayerCharacter.Instance.LastStartGameTime, while the next
			// line stamps player.LastStartGameTime.
			if (!TimeUtility.IsSameDay (PlayerCharacter.Instance.LastStartGameTime, now)) 
			{
				player.DailyLastGameDuration = new TimeSpan ();
				DailyReset ();
				player.DailyFirstCloseTermlyPanel = false;
			}
			player.LastStartGameTime = now;

			VerifyDailyReward ();
			VerifyTermlyData ();
			VerifyDefaultUnlockItemToInventory ();
			BeginMission ();
			DailyResetCountdownTask ();

			SavePlayer ();
			SaveState ();
			SaveInventory ();

			SyncPlayer ();
			SyncState ();
			SyncInventory ();
		}

		/// <summary>
		/// Adds this session's play time and saves all three objects without syncing them to the
		/// client.
		/// </summary>
		public void EndGame()
		{
			CaculateGameDurationOnEndGame ();
			SavePlayer ();
			SaveInventory ();
			SaveState ();
		}

		/// <summary>
		/// Each step saves and syncs on its own, so the caller does not need to.
		/// </summary>
		private void DailyReset()
		{
			ResetDailyMission ();
			ResetGachaBoxTimes ();
			ResetTermlyAvatarTimes ();
		}

		/// <summary>
		/// Each Sync method pushes the full serialized buffer of one object; there is no partial
		/// update.
		/// </summary>
		public void SyncPlayer()
		{
			clientService.RaisePushPlayerDataEvent (player.GetMessageBuffer ());
		}

		public void SyncInventory()
		{
			clientService.RaisePushInventoryDataEvent (inventory.GetMessageBuffer ());
		}		

		public void SyncState()
		{
			clientService.RaisePushStateDataEvent (state.GetMessageBuffer ());
		}

		/// <summary>
		/// Each Save method writes one whole object back through database.Update.
		/// </summary>
		public void SavePlayer()
		{
			database.Update (player);
		}

		public void SaveInventory()
		{
			database.Update (inventory);
		}

		public void SaveState()
		{
			database.Update (state);
		}

		/// <summary>
		/// The local service accepts any account request and replies Success without reading its
		/// arguments.
		/// </summary>
		public void CreateAccount(string username, string password)
		{
			clientService.RaiseReplyCreateAccountEvent(AccountResult.Success, string.Empty);
		}

		public void Login(string username, string password)
		{
			clientService.RaiseReplyLoginEvent (LoginResult.Success, string.Empty);
		}

		public void Logout()
		{
			clientService.RaiseReplyLogoutEvent (LoginResult.Success);
		}

		/// <summary>
		/// Only null or empty names are rejected; whitespace and any length are stored as given.
		/// </summary>
		public void SetUsername (string username)
		{
			// validate username here
			if (string.IsNullOrEmpty (username)) 
			{
				clientService.RaiseReplySetUsernameEvent (AccountResult.InvalidUsername);
				return;
			}

			player.Username = username;

			SavePlayer ();
			SyncPlayer ();

			clientService.RaiseReplySetUsernameEvent(AccountResult.Success);
		}

		/// <summary>
		/// Has no effect and raises no reply.
		/// </summary>
		public void SetUserIcon(string icon)
		{
		}

		public void GetPlayerData ()
		{
			SyncPlayer ();
		}

		public void GetInventoryData()
		{
			SyncInventory ();
		}

		public void GetStateData()
		{
			SyncState ();
		}

		/// <summary>
		/// Allows one claim per Config.NormalRewardSpan minutes. With a span of 5 and a last claim
		/// at 10:00, a call at 10:03 is refused with InvalidPayment. The caller's count is added to
		/// Gold as given.
		/// </summary>
		public void ClaimNormalReward(int count)
		{
			TimeSpan timeGap = new TimeSpan(0, Config.NormalRewardSpan, 0);
			if (TimeUtility.Now () - player.LastRewardTime < timeGap) 
			{
				clientService.RaiseReplyClaimNormalRewardEvent (count, InventoryResult.InvalidPayment);
				return;
			}
			player.Gold += count;
			player.LastRewardTime = TimeUtility.Now ();

			SavePlayer ();
			SaveState ();
			SaveInventory ();

			SyncPlayer ();
			SyncState ();
			SyncInventory ();

			clientService.RaiseReplyClaimNormalRewardEvent (count, InventoryResult.Success);
		}

		/// <summary>
		/// Stores any flag name without checking it against the game data.
		/// </summary>
		public void ChangePlayerFlag(string flagName)
		{
			player.FlagName = flagName;

			SavePlayer ();
			SyncPlayer ();

			clientService.RaiseReplyChangePlayerFlagEvent (SelectionResult.Success, flagName);
		}
		#endregion

		#region Mission

		/// <summary>
		/// Passes a KPI value straight to the objective manager, then persists and pushes the
		/// objects that mission progress lives in.
		/// </summary>
		public void UpdateObjectiveState(KPIType type, int value)
		{
			objectiveManager.PostEvent (type, value);

			SaveInventory ();
			SaveState ();

			SyncInventory ();
			SyncState ();
		}

		/// <summary>
		/// Mission types other than these two get no reply.
		/// </summary>
		public void ClaimMissionReward (int missionID, MissionType type)
		{
			switch (type) 
			{
			case MissionType.Achivement:
				ClaimAchivementReward (missionID);
				break;		
			case MissionType.DailyMission:
				ClaimDailyMissionReward(missionID);
				break;
			}		
		}

		/// <summary>
		/// Only an item that is neither Claimed nor Uncompleted can be claimed. It is marked
		/// Claimed before the reward is granted.
		/// </summary>
		private void ClaimAchivementReward(int missionID)
		{
			MissionItem missionItem;
			if (!state.AchivementMissionItems.TryGetValue (missionID, out missionItem)) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.InvalidMissionID);
				return;
			}

			if (missionItem.State == MissionState.Claimed) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.AlreadyClaimed);
				return;
			}

			if (missionItem.State == MissionState.Uncompleted) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.UncompletedMission);
				return;
			}

			missionItem.State = MissionState.Claimed;
			AchievementMissionData achievementMission = gameData.GetAchievementMissionData (missionID);
			AddRewardToBag (achievementMission.Reward.ItemID, achievementMission.Reward.ItemType, achievementMission.Reward.Amount);

			SaveInventory ();
			SaveState ();
			SavePlayer ();

			SyncInventory ();
			SyncState ();
			SyncPlayer ();

			clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.Success);				
		}

		/// <summary>
		/// Works like the achievement claim but reads today's daily missions from state.
		/// </summary>
		private void ClaimDailyMissionReward(int missionID)
		{
			MissionItem missionItem;
			if (!state.DailyMissionItems.TryGetValue (missionID, out missionItem)) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.InvalidMissionID);
				return;
			}

			if (missionItem.State == MissionState.Claimed) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.AlreadyClaimed);
				return;
			}

			if (missionItem.State == MissionState.Uncompleted) 
			{
				clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.UncompletedMission);
				return;
			}

			missionItem.State = MissionState.Claimed;
			DailyMissionData dailyMissionData = gameData.GetDailyMissionData (missionID);
			AddRewardToBag (dailyMissionData.Reward.ItemID, dailyMissionData.Reward.ItemType, dailyMissionData.Reward.Amount);

			SaveInventory ();
			SaveState ();
			SavePlayer ();

			SyncInventory ();
			SyncState ();
			SyncPlayer ();

			clientService.RaiseReplyClaimMissionRewardEvent (MissionResult.Success);	
		}

		/// <summary>
		/// Currency adds gold through AddGold, and avatars and head labels are unlocked. Other item
		/// types are ignored without an error.
		/// </summary>
		private void AddRewardToBag(string itemID, ItemType itemType, int amount)
		{
			switch (itemType) 
			{
			case ItemType.Currency:
				AddGold (amount);
				break;
			case ItemType.Avatar:
			case ItemType.HeadLabel:
				AddUnlockItemToInventory (itemID);
				break;

			}
		}

		/// <summary>
		/// Removes the objective for each old daily mission, looked up by its MissionItem, before
		/// the dictionary is replaced. Otherwise the old missions would keep receiving KPI events.
		/// The new missions are then registered with completion handlers.
		/// </summary>
		private void ResetDailyMission()
		{
			foreach(KeyValuePair<int, MissionItem> pair in state.DailyMissionItems)
			{
				IObjective objective = objectiveManager.FindWithTag (pair.Value);
				objectiveManager.RemoveObjective (objective);
			}
			state.DailyMissionItems.Clear ();

			state.DailyMissionItems = GenerateDailyMissions ();
			foreach (KeyValuePair<int, MissionItem> pair in state.DailyMissionItems) 
			{
				MissionItem it = pair.Value;
				DailyMissionData dailyMissionData = gameData.GetDailyMissionData (it.MissionID);
				KPIConfig dailyKPIConfig = gameData.GetKPIConfig (dailyMissionData.Type);
				Mission mission = new Mission (it, dailyKPIConfig.Type, dailyKPIConfig.Operation, dailyKPIConfig.Function, dailyMissionData.TargetValue);
				objectiveManager.AddObjective (mission);
				mission.MissionCompleted += dailyMission_MissionCompleted;
			}

			SaveState ();
			SyncState ();

			clientService.RaiseResetDailyMissionEvent ();
		}

		/// <summary>
		/// Groups mission data by category ID, dropping missions whose category is not configured.
		/// It then draws each category's RnadomCount missions into one list and returns fresh items
		/// keyed by mission ID.
		/// </summary>
		Dictionary<int, MissionItem> GenerateDailyMissions()
		{
			Dictionary<string, List<DailyMissionData>> category = new Dictionary<string, List<DailyMissionData>> ();
			foreach (KeyValuePair<string, DailyMissionRandomCategory> pair in gameData.dailyMissionCategoryDataDictionary) 
			{
				category.Add (pair.Key, new List<DailyMissionData> ());
			}
				
			foreach (KeyValuePair<int, DailyMissionData> pair in gameData.dailyMissionDataDictionary) 
			{
				if (!category.ContainsKey (pair.Value.CategoryID)) 
				{
					continue;
				}

				category [pair.Value.CategoryID].Add (pair.Value);
			}

			List<DailyMissionData> randomeAfterMissionData = new List<DailyMissionData> ();
			foreach (KeyValuePair<string, List<DailyMissionData>> pair in category) 
			{				
				int randomCount = gameData.GetMissionRandomCategoryData (pair.Key).RnadomCount;
				RandomMissionInCategory (pair.Value, randomCount, randomeAfterMissionData);
			}

			Dictionary<int, MissionItem> resultDic = new Dictionary<int, MissionItem> ();
			foreach (DailyMissionData data in randomeAfterMissionData) 
			{
				MissionItem missionItem = new MissionItem ();
				missionItem.MissionID = data.MissionID;

				resultDic.Add (missionItem.MissionID, missionItem);
			}

			return resultDic;
		}

		/// <summary>
		/// Picks distinct missions by drawing again on repeats, with no limit on attempts. count
		/// must not exceed the missions in the list. An empty list with count above zero fails at
		/// the index, because Next(0, 0) returns 0.
		/// </summary>
		void RandomMissionInCategory(List<DailyMissionData> category, int count, List<DailyMissionData> resultCategory)
		{
			int randomCount = 0;
			while (randomCount < count) 
			{
				int i = random.Next (0, category.Count);
				if (resultCategory.Contains (category [i])) 
				{
					continue;
				}

				resultCategory.Add (category [i]);
				++randomCount;
			}
		}

		/// <summary>
		/// Creates an Uncompleted inventory mission for each KPI-unlocked scene that lacks one,
		/// keyed by the mission ID from its KPI unlock data. Existing entries are skipped, so their
		/// progress survives.
		/// </summary>
		void InitGameSceneUnlockMission()
		{
			foreach (KeyValuePair<string, GameSceneData> pair in gameData.gameSceneDataDictionary) 
			{
				if (pair.Value.UnlockType != UnlockType.KPI) 
				{
					continue;
				}

				int missionID = gameData.GetKPIUnlockData(pair.Value.UnlockItemID).MissionID;
				if (inventory.MissionItems.ContainsKey (missionID)) 
				{
					continue;
				}

				MissionItem missionItem = new MissionItem ();
				missionItem.State = MissionState.Uncompleted;
				missionItem.MissionID = missionID;
				missionItem.CurrentValue = 0;

				inventory.MissionItems.Add (missionID, missionItem);
			}
		}

		/// <summary>
		/// Does the same as the scene method for KPI-unlocked avatars, using the same inventory
		/// mission table.
		/// </summary>
		void InitAvatarUnlockMission()
		{
			foreach (KeyValuePair<string, AvatarData> pair in gameData.avatarDataDictionary) 
			{
				if (pair.Value.UnlockType != UnlockType.KPI) 
				{
					continue;
				}

				int missionID = gameData.GetKPIUnlockData(pair.Value.UnlockItemID).MissionID;
				if (inventory.MissionItems.ContainsKey (missionID)) 
				{
					continue;
				}

				MissionItem missionItem = new MissionItem ();
				missionItem.State = MissionState.Uncompleted;
				missionItem.MissionID = missionID;
				missionItem.CurrentValue = 0;

				inventory.MissionItems.Add (missionID, missionItem);
			}
		}

		/// <summary>
		/// Adds an Uncompleted state entry for each configured achievement not yet tracked;
		/// existing entries keep their progress.
		/// </summary>
		private void InitializeAchivementMission()
		{
			foreach (KeyValuePair<int, AchievementMissionData> pair in gameData.achivementMissionDataDictionary) 
			{
				if (state.AchivementMissionItems.ContainsKey (pair.Value.MissionID)) 
				{
					continue;
				}

				MissionItem achivementMissionItem = new MissionItem ();
				achivementMissionItem.State = MissionState.Uncompleted;
				achivementMissionItem.MissionID = pair.Value.MissionID;
				achivementMissionItem.CurrentValue = 0;

				state.AchivementMissionItems.Add (pair.Value.MissionID, achivementMissionItem);
			}
		}

		private void InitializeDailyMission()
		{			
		}

		/// <summary>
		/// Clears the objective manager, then registers every Uncompleted unlock, achievement and
		/// daily mission from stored data. VerifyMissionState posts before any mission is
		/// registered. The avatar count is posted again at the end, together with the player level,
		/// so the new missions see current values.
		/// </summary>
		private void BeginMission()
		{
			objectiveManager.Reset ();
			InitGameSceneUnlockMission ();
			InitAvatarUnlockMission ();
			InitializeAchivementMission ();
			InitializeDailyMission ();
			VerifyMissionState ();

			foreach (KeyValuePair<int, MissionItem> missionItem in inventory.MissionItems) 
			{
				if (missionItem.Value.State != MissionState.Uncompleted) 
				{
					continue;
				}

				UnlockMissionData unlockMissionData = gameData.GetMissionData (missionItem.Key);
				if (unlockMissionData == null) 
				{
					continue;
				}

				KPIConfig unlockKPIConfig = gameData.GetKPIConfig (unlockMissionData.Type);
				Mission mission = new Mission (missionItem.Value, unlockKPIConfig.Type, unlockKPIConfig.Operation, unlockKPIConfig.Function, unlockMissionData.TargetValue);
				mission.MissionCompleted += new Action<int> (mission_MissionCompleted);
				objectiveManager.AddObjective (mission);
			}

			foreach (KeyValuePair<int, MissionItem> missionItem in state.AchivementMissionItems) 
			{
				if (missionItem.Value.State != MissionState.Uncompleted) 
				{
					continue;
				}

				AchievementMissionData achivementMissionData = gameData.GetAchievementMissionData (missionItem.Key);
				if (achivementMissionData == null) 
				{
					continue;
				}

				KPIConfig KPIConfig = gameData.GetKPIConfig (achivementMissionData.Type);
				Mission mission = new Mission (missionItem.Value, KPIConfig.Type, KPIConfig.Operation, KPIConfig.Function, achivementMissionData.TargetValue);
				mission.MissionCompleted += new Action<int> (achivementMission_MissionCompleted);
				objectiveManager.AddObjective (mission);
			}

			foreach (KeyValuePair<int, MissionItem> missionItem in state.DailyMissionItems) 
			{
				if (missionItem.Value.State != MissionState.Uncompleted) 
				{
					continue;
				}

				DailyMissionData dailyMissionData = gameData.GetDailyMissionData (missionItem.Key);
				if (dailyMissionData == null) 
				{
					continue;
				}

				KPIConfig KPIConfig = gameData.GetKPIConfig (dailyMissionData.Type);
				Mission mission = new Mission (missionItem.Value, KPIConfig.Type, KPIConfig.Operation, KPIConfig.Function, dailyMissionData.TargetValue);
				mission.MissionCompleted += new Action<int> (dailyMission_MissionCompleted);
				objectiveManager.AddObjective (mission);

				// A GameTime daily mission also starts the countdown that credits its target once
				// enough play time has passed.
				if (dailyMissionData.Type == KPIType.GameTime) 
				{
					DailyGameTimeMissionResetCountdownTask (dailyMissionData.TargetValue);
				}
			}

			CaculateUnlockAvatarCount ();

			objectiveManager.PostEvent (KPIType.LevelTo, player.Level);

			SaveState ();
			SyncState ();
		}

		private void VerifyMissionState()
		{
			CaculateUnlockAvatarCount ();
			CaculateUnlockSceneCount ();
		}

		/// <summary>
		/// Counts the unlocked items that are also in the avatar table and posts the total as an
		/// AvatarCount value, not as an increment.
		/// </summary>
		private void CaculateUnlockAvatarCount()
		{			
			int avatarCount = 0;
			foreach (KeyValuePair<string , AvatarData> pair in gameData.avatarDataDictionary) 
			{
				if (inventory.UnlockItems.ContainsKey (pair.Key)) 
				{					
					avatarCount++;
				}
			}

			objectiveManager.PostEvent (KPIType.AvatarCount, avatarCount);

			SaveInventory ();
			SaveState ();

			SyncInventory ();
			SyncState ();
		}

		/// <summary>
		/// Works the same way as the avatar count, using the scene table and SceneCount.
		/// </summary>
		private void CaculateUnlockSceneCount()
		{
			int sceneCount = 0;
			foreach (KeyValuePair<string, GameSceneData> pair in gameData.gameSceneDataDictionary) 
			{
				if (inventory.UnlockItems.ContainsKey (pair.Key)) 
				{					
					sceneCount++;
				}
			}

			objectiveManager.PostEvent (KPIType.SceneCount, sceneCount);

			SaveState ();
			SaveInventory ();

			SyncState ();
			SyncInventory ();
		}

		/// <summary>
		/// Completion handlers only stamp the completion time; the reward waits for
		/// ClaimMissionReward.
		/// </summary>
		void achivementMission_MissionCompleted (int missionID)
		{
			MissionItem missionItem;
			if (!state.AchivementMissionItems.TryGetValue (missionID, out missionItem)) 
			{
				return;
			}
			missionItem.ComplateTime = TimeUtility.Now ();		
		}

		void dailyMission_MissionCompleted (int missionID)
		{
			MissionItem missionItem;
			if (!state.DailyMissionItems.TryGetValue (missionID, out missionItem)) 
			{
				return;
			}
			missionItem.ComplateTime = TimeUtility.Now ();
		}

		/// <summary>
		/// Besides stamping the time, an unlock mission grants its related item unless that item is
		/// already owned. When RelateItem is null, only the time is stamped.
		/// </summary>
		void mission_MissionCompleted (int missionID)
		{
			MissionItem missionItem;
			if (!inventory.MissionItems.TryGetValue (missionID, out missionItem)) 
			{
				return;
			}
			missionItem.ComplateTime = TimeUtility.Now ();

			UnlockMissionData unlockMissionData = gameData.GetMissionData(missionID);
			if (unlockMissionData.RelateItem == null) 
			{
				return;
			}

			string itemID = unlockMissionData.RelateItem.ItemID;

			if (inventory.UnlockItems.ContainsKey (itemID)) 
			{
				return;
			}
			AddUnlockItemToInventory (itemID);

			SaveInventory ();
			SyncInventory ();
		}
		#endregion

		#region Currency
		/// <summary>
		/// Negative amounts are logged and treated as 0, so -20 adds or removes nothing.
		/// </summary>
		private int CheckCurrencyAmount(int amount)
		{
			if (amount < 0) 
			{
				logger.Warn ("Value is negative");
			}

			return Math.Max (amount, 0);
		}

		public void AddGold(int amount)
		{
			player.Gold += CheckCurrencyAmount (amount);
		}

		/// <summary>
		/// There is no balance check here; callers check CanAfford first.
		/// </summary>
		public void SpendGold(int amount)
		{
			player.Gold -= CheckCurrencyAmount (amount);
		}

		/// <summary>
		/// A CNY spend changes nothing, and an unknown type is logged.
		/// </summary>
		public void Spend(CurrencyType currency, int amount)
		{
			switch (currency) 
			{
			case CurrencyType.Gold: 
				{
					SpendGold (amount);
					break;
				}
			case CurrencyType.CNY:
				break;
			default:
				logger.Error ("Invalid currency type {0}", currency);
				break;
			}
		}

		/// <summary>
		/// CNY always counts as affordable, and unknown types never do.
		/// </summary>
		public bool CanAfford(CurrencyType currency, int price)
		{
			switch (currency) 
			{
			case CurrencyType.Gold:
				return player.Gold >= price;
			case CurrencyType.CNY:
				return true;
			default:
				logger.Error ("Invalid currency type {0}", currency);
				return false;
			}
		}
		#endregion CurrencyType

		#region RewardControl
		/// <summary>
		/// doubleReward only decides whether StartGameTimes is posted; the experience and gold
		/// granted are the same either way. The level is rebuilt from total experience by walking
		/// the level table. With costs 100, 200 and 300, a total of 250 gives level 2 with 150
		/// remaining.
		/// </summary>
		public void GameOverSettlement(int rank, bool doubleReward)
		{
			if (!doubleReward) 
			{
				objectiveManager.PostEvent (KPIType.StartGameTimes, 1);
				SaveState();
				SyncState();
			}

			GameRewardData gData = null;
			if(!gameData.gameRewardDataDictionary.TryGetValue(rank, out gData))
			{
				clientService.RaiseReplyGameOverSettlementEvent(SettlementResult.InvalidID);
				return;
			}

			Dictionary<int, PlayerLevelData> playerLevelData = gameData.playerLevelDataDictionary;
			PlayerLevelData pData = null;
			// The player's current level must exist in the level table, or the settlement fails
			// before any experience is added.
			if(!playerLevelData.TryGetValue(player.Level, out pData))
			{
				clientService.RaiseReplyGameOverSettlementEvent(SettlementResult.Faild);
				return;
			}

			player.TotalExp += gData.ExperienceReward;
			int curExp = player.TotalExp;
			int curLevel = 0;

			// This assumes the dictionary enumerates levels in ascending order. If the total
			// covers every level, the loop ends on the last key with the excess kept as current
			// experience.
			foreach (KeyValuePair<int, PlayerLevelData> pair in playerLevelData) 
			{
				curLevel = pair.Key;

				if (curExp < pair.Value.Experience) 
				{
					break;
				}

				curExp -= pair.Value.Experience;					
			}
			player.Level = curLevel;
			player.CurrentLevelExp = curExp;
			player.Gold += gData.CurrencyReward;

			objectiveManager.PostEvent (KPIType.LevelTo, player.Level);

			SavePlayer();
			SaveInventory ();
			SaveState ();

			SyncPlayer();
			SyncInventory ();
			SyncState ();

			clientService.RaiseReplyGameOverSettlementEvent(SettlementResult.Success);
		}

		/// <summary>
		/// Looks up the reward by a linear search for an entry whose ItemID equals progressID. The
		/// level math matches GameOverSettlement, but only the player is saved and synced.
		/// </summary>
		public void SoloGameOverSettlement(int progressID, bool doubleReward)
		{
			if (!doubleReward) 
			{
				objectiveManager.PostEvent (KPIType.StartGameTimes, 1);
				SaveState();
				SyncState();
			}


			SoloRewardData sData = null;
			foreach (SoloRewardData item in gameData.soloRewardDataList) 
			{
				if (item.ItemID == progressID) 
				{
					sData = item;
					break;
				}
			}

			if(sData == null)
			{
				clientService.RaiseReplySoloGameOverSettlementEvent(SettlementResult.InvalidID, progressID);
				return;
			}

			Dictionary<int, PlayerLevelData> playerLevelData = gameData.playerLevelDataDictionary;

			player.TotalExp += sData.ExperienceReward;
			int curExp = player.TotalExp;
			int curLevel = 0;

			foreach (KeyValuePair<int, PlayerLevelData> pair in playerLevelData) 
			{
				curLevel = pair.Key;

				if (curExp < pair.Value.Experience) 
				{
					break;
				}

				curExp -= pair.Value.Experience;					
			}
			player.Level = curLevel;
			player.CurrentLevelExp = curExp;
			player.Gold += sData.CurrencyReward;

			objectiveManager.PostEvent (KPIType.LevelTo, player.Level);

			SavePlayer();
			SyncPlayer();
			clientService.RaiseReplySoloGameOverSettlementEvent(SettlementResult.Success, progressID);
		}

		/// <summary>
		/// Uses the royale reward table keyed by rank, and otherwise follows the solo settlement
		/// steps.
		/// </summary>
		public void BattleRoyaleStatistic(int rankID, bool doubleReward)
		{
			if (!doubleReward) 
			{
				objectiveManager.PostEvent (KPIType.StartGameTimes, 1);
				SaveState();
				SyncState();
			}

			GameRewardData gData = null;
			if(!gameData.royaleRewardDataDictionary.TryGetValue(rankID, out gData))
			{
				clientService.RaiseReplyBattleRoyaleStatisticEvent(SettlementResult.InvalidID, rankID);
				return;
			}

			Dictionary<int, PlayerLevelData> playerLevelData = gameData.playerLevelDataDictionary;

			player.TotalExp += gData.ExperienceReward;
			int curExp = player.TotalExp;
			int curLevel = 0;

			foreach (KeyValuePair<int, PlayerLevelData> pair in playerLevelData) 
			{
				curLevel = pair.Key;

				if (curExp < pair.Value.Experience) 
				{
					break;
				}

				curExp -= pair.Value.Experience;					
			}
			player.Level = curLevel;
			player.CurrentLevelExp = curExp;
			player.Gold += gData.CurrencyReward;

			objectiveManager.PostEvent (KPIType.LevelTo, player.Level);

			SavePlayer();
			SyncPlayer();

			clientService.RaiseReplyBattleRoyaleStatisticEvent(SettlementResult.Success, rankID);
		}
		#endregion

		#region GachaBox

		/// <summary>
		/// The first Config.dailyFreeGachaBoxTimes opens each day are free. With 1 free open and a
		/// cost of 100, the second open needs 100 gold. The cost is charged only after the reward
		/// is granted, and any failed draw replies NotEnoughGold.
		/// </summary>
		public void OpenGachaBox()
		{
			int price = 0;
			if (player.GachaBoxTimes >= Config.dailyFreeGachaBoxTimes) 
			{
				price = Config.gachaBoxCost;
			}

			if (!CanAfford (CurrencyType.Gold, price)) 
			{
				clientService.RaiseReplyOpenGachaBoxEvent (InventoryResult.NotEnoughGold, null);
				return;
			}

			string resultItem = RandomGachaBox();
			if(resultItem == null)
			{
				clientService.RaiseReplyOpenGachaBoxEvent (InventoryResult.NotEnoughGold, null);
				return;
			}

			GachaBoxData resultGachaBoxData = gameData.GetGachaBoxData (resultItem);
			if (resultGachaBoxData == null) 
			{
				clientService.RaiseReplyOpenGachaBoxEvent (InventoryResult.NotEnoughGold, null);
				return;
			}

			switch (resultGachaBoxData.Reward.ItemType) 
			{
			case ItemType.Avatar:
			case ItemType.HeadLabel:
				AddUnlockItemToInventory (resultGachaBoxData.Reward.ItemID);
				break;
			case ItemType.Currency:
				AddGold (resultGachaBoxData.Reward.Amount);
				break;
			// An advertisement result grants nothing here, but the open is still counted and
			// charged.
			case ItemType.Advertisement:
				break;

			}

			// items check done
			// process cost
			if (price != 0) 
			{
				SpendGold (price);
			}
			++player.GachaBoxTimes;

			SavePlayer ();
			SaveInventory ();

			SyncPlayer ();
			SyncInventory ();

			clientService.RaiseReplyOpenGachaBoxEvent (InventoryResult.Success, resultItem);
		}

		/// <summary>
		/// Makes a weighted pick of a category and returns its ItemID. The last range is
		/// open-ended: weights 6 and 4 give starts 0 and 6, so a roll of 7 falls through to the
		/// last index. An empty table returns null.
		/// </summary>
		string RandomGachaBoxCategory()
		{			
			int total = 0;
			Dictionary<string, int> rangeStartByKey = new Dictionary<string, int>();

			foreach (KeyValuePair<string, GachaBoxCategory> category in gameData.gachaBoxCategoryDictionary) 
			{
				// rangeStartByKey maps each category key to the start of its weight range. The
				// Dictionary keeps the key order it was filled in, which lets the index found from
				// rangeStarts map back to a key.
				rangeStartByKey.Add (category.Key, total);
				total += category.Value.Weight;
			}

			int random = UnityEngine.Random.Range (0, total);

			GachaBoxCategory resultCategory = null;


			List<int> rangeStarts = new List<int>();
			foreach (var pair in rangeStartByKey) 
			{
				rangeStarts.Add (pair.Value);
			}

			int resultIndex = 0;
			for (int i = 0; i < rangeStarts.Count; ++i) 
			{		
				if (i == rangeStarts.Count - 1) 
				{
					resultIndex = i;					
				}
				else
				{
					if (random >= rangeStarts [i] && random < rangeStarts [i + 1]) 
					{
						resultIndex = i;					
						break;
					}
				}
			}

			// Walks the dictionary again, counting down resultIndex, to turn the position back
			// into a key.
			foreach (KeyValuePair<string, int> pair in rangeStartByKey) 
			{
				if (resultIndex == 0) 
				{
					resultCategory = gameData.gachaBoxCategoryDictionary [pair.Key];
					break;
				}
				--resultIndex;
			}

			if (resultCategory == null) 
			{
				return null;
			}

			return resultCategory.ItemID;
		}

		/// <summary>
		/// Tries up to 100 times. Each try picks a category and makes a weighted pick among its
		/// items, skipping avatars and head labels already owned; currency items always stay. A
		/// category left empty after filtering starts a new try, and null is returned if every try
		/// fails.
		/// </summary>
		string RandomGachaBox()
		{			
			int attemptsLeft = 100;
			string resultItemName = null;

			Dictionary<string, int> rangeStartByKey = new Dictionary<string, int>();
			while (attemptsLeft > 0) 
			{
				--attemptsLeft;
				string randomCategory = RandomGachaBoxCategory ();
				if (randomCategory == null) 
				{
					continue;	
				}

				List<GachaBoxData> goodData = gameData.GetGachaBoxCategoryData (randomCategory);
				if (goodData == null) 
				{
					continue;
				}

				rangeStartByKey.Clear ();
				int total = 0;
				foreach (GachaBoxData data in goodData) 
				{
					if (data.Reward.ItemType == ItemType.Avatar || data.Reward.ItemType == ItemType.HeadLabel) 
					{
						if (inventory.UnlockItems.ContainsKey (data.Reward.ItemID)) 
						{							
							continue;
						}
					}

					// Keys are item IDs, so two entries with the same ID in one category would
					// make Add throw.
					rangeStartByKey.Add (data.ItemID, total);
					total += data.Weight;
				}

				// The roll is drawn before the empty check. When the category is empty, total is 0
				// and that try is abandoned anyway.
				int random = UnityEngine.Random.Range (0, total);

				if (rangeStartByKey.Count == 0) 
				{
					continue;
				}

				List<int> rangeStarts = new List<int>();
				foreach (var pair in rangeStartByKey) 
				{
					rangeStarts.Add (pair.Value);
				}

				int resultIndex = 0;

				for (int i = 0; i < rangeStarts.Count; ++i) 
				{	
					if (i == rangeStarts.Count - 1) 
					{
						resultIndex = i;					
					}
					else
					{
						if (random >= rangeStarts [i] && random < rangeStarts [i + 1]) 
						{
							resultIndex = i;					
							break;
						}
					}
				}

				foreach (KeyValuePair <string, int> pair in rangeStartByKey) 
				{
					if (resultIndex == 0) 
					{
						resultItemName = pair.Key;
						break;
					}

					--resultIndex;
				}

				if (resultItemName != null) 
				{
					break;
				}
			}

			return resultItemName;
		}

		/// <summary>
		/// Called only from DailyReset, so the free opens come back at midnight or at the first
		/// session of a new day.
		/// </summary>
		void ResetGachaBoxTimes()
		{
			player.GachaBoxTimes = 0;

			SavePlayer ();
			SyncPlayer ();
		}
		#endregion

		#region IAP
		/// <summary>
		/// Registers every configured product before initializing the manager, then subscribes to
		/// purchase results. gameData must already be initialized.
		/// </summary>
		private void InitIAP()
		{
			ServiceProviderManager manager = ServiceProviderManager.Instance;

			foreach (ProductData item in gameData.productDataDictionary.Values) 
			{
				manager.Products.AddProductData (item);
			}

			manager.Init ();

			manager.PurchaseSucceeded += new Action<PurchaseArgs> (OnPurchaseSucceeded);
			manager.PurchaseFailed +=  new Action<PurchaseArgs, string> (OnPurchaseFailed);

			manager.RestoreProductItem += new Action<PurchaseArgs> (OnRestoreProductItem);
		}

		private void OnRestoreProductItem(PurchaseArgs product)
		{
			ProductData productData = gameData.GetProductData (product.productID);
			ProductDataRef.Category category = productData.itemRef.category;
		}

		private void OnPurchaseFailed (PurchaseArgs product, string error) 
		{
			ProductData productData = gameData.GetProductData (product.productID);
			ProductDataRef.Category category = productData.itemRef.category;
		}

		private void OnPurchaseSucceeded(PurchaseArgs product)
		{
			ProductData productData = gameData.GetProductData (product.productID);
			ProductDataRef.Category category = productData.itemRef.category;
		}

		/// <summary>
		/// Only starts a purchase; the outcome arrives later through the events subscribed in
		/// InitIAP.
		/// </summary>
		private void PurchaseProductItem(string productID)
		{
			PurchaseArgs purchaseArgs = new PurchaseArgs ();
			purchaseArgs.productID = productID;
			ServiceProviderManager.Instance.Purchase (purchaseArgs);
		}
		#endregion

		#region Selection
		/// <summary>
		/// An avatar can be chosen if a termly item for it is not marked OverTime, or if it is
		/// permanently unlocked. OverTime is set only by VerifyTermlyData, so an expired entry
		/// still counts until BeginGame or RefreshTermlyState runs.
		/// </summary>
		public void SelectPlayerAvatar(string itemID)
		{	
			if (string.IsNullOrEmpty(itemID)) 
			{
				clientService.RaiseReplySelectPlayerAvatarEvent (SelectionResult.InvalidID);
				return;
			}

			AvatarData avatarData = gameData.GetAvatarData (itemID);
			if (avatarData == null) 
			{
				clientService.RaiseReplySelectPlayerAvatarEvent (SelectionResult.InvalidID);
				return;
			}

			bool unlockAvatar = false;
			foreach (KeyValuePair<string, TermlyItem> pair in inventory.TermlyItems) {
				if (pair.Value.RefID == itemID && pair.Value.State != TermlyState.OverTime) {
					unlockAvatar = true;
				}
			}

			if (!unlockAvatar) {
				if (inventory.UnlockItems.ContainsKey (itemID) && inventory.UnlockItems [itemID].IsUnlock) {
					unlockAvatar = true;
				}
			}

			if (!unlockAvatar) {
				clientService.RaiseReplySelectPlayerAvatarEvent (SelectionResult.InvalidID);
				return;
			}

			player.CurrentAvatar = itemID;

			SavePlayer ();
			SyncPlayer ();
			clientService.RaiseReplySelectPlayerAvatarEvent (SelectionResult.Success);
		}	

		/// <summary>
		/// Selecting the head label already in use clears it to null, so the same request toggles
		/// it. Only the key's presence is checked, not IsUnlock.
		/// </summary>
		public void SelectPlayerHeadLabel(string itemID)
		{
			if (string.IsNullOrEmpty(itemID)) 
			{
				clientService.RaiseReplySelectPlayerHeadLabelEvent (SelectionResult.InvalidID);
				return;
			}

			AvatarData avatarData = gameData.GetHeadLabelData (itemID);
			if (avatarData == null) 
			{
				clientService.RaiseReplySelectPlayerHeadLabelEvent (SelectionResult.InvalidID);
				return;
			}

			if (!inventory.UnlockItems.ContainsKey (itemID)) 
			{
				clientService.RaiseReplySelectPlayerHeadLabelEvent (SelectionResult.InvalidID);
				return;
			}

			if (player.CurrentHeadLabel == itemID) 
			{
				player.CurrentHeadLabel = null;
			}
			else
			{
				player.CurrentHeadLabel = itemID;
			}

			SavePlayer ();
			SyncPlayer ();
			clientService.RaiseReplySelectPlayerHeadLabelEvent (SelectionResult.Success);
		}
		#endregion

		#region

		/// <summary>
		/// The empty static constructor makes the instance field initialize on first access to
		/// Nested, not earlier. The singleton is therefore created when Instance is first read.
		/// </summary>
		private class Nested
		{
			static Nested() 
			{
			}
			internal static readonly LocalServerService instance = new LocalServerService ();
		}
		#endregion

		internal IServerNetworkService remoteServerService;
		/// <summary>
		/// Receives every reply and data push; it must be assigned before any request method runs.
		/// </summary>
		internal ClientService clientService;
		internal ObjectiveManager objectiveManager;
		TimeService timeService;
		DatabaseService database;
		GameDataSet gameData;
		Player player;
		Inventory inventory;
		State state;

		#region Game Logic Database

		int startedStoryLevelID;
		bool storyLevelStarted;
		bool endlessLevelStarted;
		LadderTournamentGroup lastLadderGroup;
		DateTime startEndlessLevelTime;
		TimeSpan endlessLevelElapseTime = TimeSpan.Zero;

		string ladderTournamentToken;
		#endregion

		/// <summary>
		/// Offline comes first, so it is the default value of networkMode.
		/// </summary>
		public enum NetworkMode
		{
			Offline,
			Online
		}
	}
}
