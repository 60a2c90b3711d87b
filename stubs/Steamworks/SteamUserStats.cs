// Stand-in for Steamworks.NET's SteamUserStats: the local user's stats and achievements, stored in steam/stats.json.
// As Steam's, SetAchievement fails until the callback of a stats request has been delivered.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Steamworks
{
	public static class SteamUserStats
	{
		class Data
		{
			public Dictionary<string, int> stats = new Dictionary<string, int>();
			public Dictionary<string, uint> achievements = new Dictionary<string, uint>();
		}

		static Data data = new Data();
		static HashSet<string> stored = new HashSet<string>();
		static bool received;

		static string FilePath { get { return Path.Combine(SteamAPI.root, "stats.json"); } }
		static ulong Game { get { return (ulong)new CGameID(SteamAPI.app); } }

		internal static void Load()
		{
			data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Data>(File.ReadAllText(FilePath)) : new Data();
			stored = new HashSet<string>(data.achievements.Keys);
			received = false;
		}

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.inited) return false;
			SteamAPI.Post(new UserStatsReceived_t { m_nGameID = Game, m_eResult = EResult.k_EResultOK }, () => received = true);
			return true;
		}

		/// <summary>
		/// Unlike Steam, this returns true before stats have been received and also for a name
		/// never set, giving 0.
		/// </summary>
		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!SteamAPI.inited) return false;
			data.stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!SteamAPI.inited) return false;
			data.stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = SteamAPI.inited && data.achievements.ContainsKey(pchName);
			return SteamAPI.inited;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.inited || !received) return false;
			if (!data.achievements.ContainsKey(pchName)) data.achievements[pchName] = SteamAPI.Now();
			return true;
		}

		/// <summary>
		/// Always returns an empty string, whereas Steam gives the achievement's name, description
		/// or hidden flag for those keys.
		/// </summary>
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			return "";
		}

		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!SteamAPI.inited) return false;
			data.stats.Clear();
			if (bAchievementsToo) data.achievements.Clear();
			return StoreStats();
		}

		public static bool StoreStats()
		{
			if (!SteamAPI.inited) return false;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
			SteamAPI.Post(new UserStatsStored_t { m_nGameID = Game, m_eResult = EResult.k_EResultOK });
			foreach (string a in data.achievements.Keys)
				if (stored.Add(a)) SteamAPI.Post(new UserAchievementStored_t { m_nGameID = Game, m_rgchAchievementName = a });
			stored.IntersectWith(data.achievements.Keys);
			return true;
		}
	}
}
