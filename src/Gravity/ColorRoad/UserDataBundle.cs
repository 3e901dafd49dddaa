/*
 * Groups save data: per-document version numbers, a save version string, and a bundle holding
 * Player, Inventory, State and Version objects.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Gravity.ColorRoad
{
	public class Metadata
	{
		public int playerDocVersion;
		public int inventoryDocVersion;
		public int stateDocVersion;
		public int versionDocVersion;
	}

	public class Version 
	{
		/// <summary>
		/// Fixed at compile time, unlike saveVersion, which each instance stores separately.
		/// </summary>
		public const string CurrentVersion = "1.0.0";
		public string saveVersion ;
	}

	public class NewUserData
	{
		public Player player;
		public Inventory inventory;
		public State state;
		public Version version;
	}
}
