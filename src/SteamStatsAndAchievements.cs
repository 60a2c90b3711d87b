/*
 * Mirrors the player's puzzle-progress counts and achievement flags with Steam user stats.
 * OnEnable registers three Steam callbacks, and Update keeps requesting stats until a request is
 * accepted. OnUserStatsReceived then loads the flags and counters and sets m_bStatsValid. Only
 * after that do the public setters accept values and does Update test thresholds, unlock
 * achievements and push counters with StoreStats. Any change sets m_bStoreStats, which Update
 * clears only when StoreStats succeeds, so a failed store is retried next frame. The static Get is
 * assigned in Start, so it is null until this component first starts.
 */
using UnityEngine;
using Steamworks;

internal class SteamStatsAndAchievements : MonoBehaviour {
	public static SteamStatsAndAchievements Get;
		
	/// <summary>
	/// Local record of one Steam achievement: the ID is the API name passed to SetAchievement and
	/// GetAchievement, and m_bAchieved caches whether Steam reports it unlocked so that Update
	/// stops testing it.
	/// </summary>
	private class Achievement_t {
		public readonly string m_strAchievementID;
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;

		public Achievement_t(string achievementID) {
			m_strAchievementID = achievementID;
			m_strName = null;
			m_strDescription = null;
			m_bAchieved = false;
		}
	}

	// Our GameID
	private CGameID m_GameID;

	// Did we get the stats from Steam?
	private bool m_bRequestedStats;
	/// <summary>
	/// Set only by a successful stats callback. Until then the setters drop values and Update
	/// returns before its checks and its store, so local zeros never overwrite server counts.
	/// </summary>
	private bool m_bStatsValid;

	private enum Achievement : int {
		ACH_TUTO_BEGINNER = 0,
		ACH_TUTO_EXPERT = 1,
		ACH_FIRST_PUZZLE = 2,
		ACH_SOLVE_ALL_5X5 = 3,
		ACH_SOLVE_ALL_10X10 = 4,
		ACH_SOLVE_ALL_15X15 = 5,
		ACH_SOLVE_ALL_20X20 = 6,
		ACH_SOLVE_ALL_25X25 = 7,
		ACH_UNLOCK_150_PUZZLES = 8,
		ACH_EARN_150_AWARDS = 9,
		ACH_EARN_300_AWARDS = 10,
		ACH_EARN_450_AWARDS = 11,
		ACH_SOLVE_5X5_WITH_NO_X = 12,
		ACH_SOLVE_10X10_WITH_NO_X = 13,
		ACH_CAUGHT = 14,
		ACH_SCANNER = 15,
		ACH_UNWRAPPED = 16,
		ACH_EARN_465_AWARDS = 17,
	};

	/// <summary>
	/// Each entry's ID must match the string cases in Update and the IDs used by the event methods
	/// at the end of the class; an ID missing here is ignored by UnlockAchievement(string).
	/// </summary>
	Achievement_t[] m_Achievements = new Achievement_t[] {
		new Achievement_t("ACH_TUTO_BEGINNER"),
		new Achievement_t("ACH_TUTO_EXPERT"),
		new Achievement_t("ACH_FIRST_PUZZLE"),
		new Achievement_t("ACH_SOLVE_ALL_5X5"),
		new Achievement_t("ACH_SOLVE_ALL_10X10"),
		new Achievement_t("ACH_SOLVE_ALL_15X15"),
		new Achievement_t("ACH_SOLVE_ALL_20X20"),
		new Achievement_t("ACH_SOLVE_ALL_25X25"),
		new Achievement_t("ACH_UNLOCK_150_PUZZLES"),
		new Achievement_t("ACH_EARN_150_AWARDS"),
		new Achievement_t("ACH_EARN_300_AWARDS"),
		new Achievement_t("ACH_EARN_450_AWARDS"),
		new Achievement_t("ACH_SOLVE_5X5_WITH_NO_X"),
		new Achievement_t("ACH_SOLVE_10X10_WITH_NO_X"),
		new Achievement_t("ACH_CAUGHT"),
		new Achievement_t("ACH_SCANNER"),
		new Achievement_t("ACH_UNWRAPPED"),
		new Achievement_t("ACH_EARN_465_AWARDS"),
	};

	private float m_flGameFeetTraveled;
	private float m_ulTickCountGameStart;
	private double m_flGameDurationSeconds;
	private int m_nTotalGamesPlayed;
	private int m_nTotalNumWins;
	private int m_nTotalNumLosses;
	private float m_flTotalFeetTraveled;
	private float m_flMaxFeetTraveled;
	private float m_flAverageSpeed;
	private int numPuzzles5x5;
	private int numPuzzles10x10;
	private int numPuzzles15x15;
	private int numPuzzles20x20;
	private int numPuzzles25x25;
	private int numAwards;
	private int numNoXPuzzles5x5;
	private int numNoXPuzzles10x10;
	private int numPuzzlesBonus;
	/// <summary>
	/// Dirty flag: set by the setters and by unlocks, and cleared in Update only when StoreStats
	/// succeeds.
	/// </summary>
	private bool m_bStoreStats;

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private void Start () {
		Get = this;
	}

	private void OnEnable () {
		if (!SteamManager.Initialized)
			return;

		// Cache the GameID for use in the Callbacks
		m_GameID = new CGameID(SteamUtils.GetAppID());

		// Kept in fields so the registrations stay alive with this component; each handler filters
		// by m_GameID.
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

		// These need to be reset to get the stats upon an Assembly reload in the Editor.
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}

	private void Update () {
		if (!SteamManager.Initialized)
			return;

		// The request is retried every frame until RequestCurrentStats returns true; the data
		// arrives later through OnUserStatsReceived.
		if (!m_bRequestedStats) {
			// Is Steam loaded? If not, we can't get stats.
			if (!SteamManager.Initialized) {
				m_bRequestedStats = true;
				return; // Wait until Steam is loaded
			}
			
			// Request user's stats from Steam
			bool bSuccess = SteamUserStats.RequestCurrentStats();
			m_bRequestedStats = bSuccess;
		}

		if (!m_bStatsValid)
			return;

		// Evaluate achievements
		foreach (Achievement_t achievement in m_Achievements) {
			if (achievement.m_bAchieved)
				continue;

			switch (achievement.m_strAchievementID) {
				case("ACH_SOLVE_ALL_5X5"):
					if (numPuzzles5x5 == 15)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_ALL_10X10"):
					if (numPuzzles10x10 == 35)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_ALL_15X15"):
					if (numPuzzles15x15 == 35)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_ALL_20X20"):
					if (numPuzzles20x20 == 35)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_ALL_25X25"):
					if (numPuzzles25x25 == 30)
						UnlockAchievement(achievement);
					break;
				case("ACH_EARN_150_AWARDS"):
					if (numAwards >= 150)
						UnlockAchievement(achievement);
					break;
				case("ACH_EARN_300_AWARDS"):
					if (numAwards >= 300)
						UnlockAchievement(achievement);
					break;
				case("ACH_EARN_450_AWARDS"):
					if (numAwards >= 450)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_5X5_WITH_NO_X"):
					if (numNoXPuzzles5x5 == 5)
						UnlockAchievement(achievement);
					break;
				case("ACH_SOLVE_10X10_WITH_NO_X"):
					if (numNoXPuzzles10x10 == 10)
						UnlockAchievement(achievement);
					break;
				case("ACH_UNWRAPPED"):
					if (numPuzzlesBonus == 15)
						UnlockAchievement(achievement);
					break;
				case("ACH_EARN_465_AWARDS"):
					if (numAwards == 465)
						UnlockAchievement(achievement);
					break;
			}
		}
		
		// Store stats in the Steam database if necessary
		if (m_bStoreStats) {
			// Call SetStat on the new values we set

			// Set total number of puzzles solved to CURRENT gamePrefs stats
			SteamUserStats.SetStat("NumPuzzles5x5", numPuzzles5x5);
			SteamUserStats.SetStat("NumPuzzles10x10", numPuzzles10x10);
			SteamUserStats.SetStat("NumPuzzles15x15", numPuzzles15x15);
			SteamUserStats.SetStat("NumPuzzles20x20", numPuzzles20x20);
			SteamUserStats.SetStat("NumPuzzles25x25", numPuzzles25x25);
			SteamUserStats.SetStat("NumAwards", numAwards);
			SteamUserStats.SetStat("NumNoXPuzzles5x5", numNoXPuzzles5x5);
			SteamUserStats.SetStat("NumNoXPuzzles10x10", numNoXPuzzles10x10);
			SteamUserStats.SetStat("NumPuzzlesBonus", numPuzzlesBonus);

			// StoreStats sends the SetStat values and any pending SetAchievement calls together;
			// the server's answer comes later in OnUserStatsStored.
			bool bSuccess = SteamUserStats.StoreStats();
			// If this failed, we never sent anything to the server, try again later.
			m_bStoreStats = !bSuccess;
		}
	}

	// Accessors for stats
	public int NumPuzzles5x5 {
		// Counters only grow: with a stored 7, setting 5 is ignored, while setting 9 stores 9 and
		// marks a store. Values set before the stats are valid are dropped, not queued.
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzles5x5) {
				numPuzzles5x5 = value;
				m_bStoreStats = true;
			}
		}
	}

	/// <summary>
	/// Same rule as NumPuzzles5x5; every setter below follows it for its own counter.
	/// </summary>
	public int NumPuzzles10x10 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzles10x10) {
				numPuzzles10x10 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumPuzzles15x15 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzles15x15) {
				numPuzzles15x15 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumPuzzles20x20 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzles20x20) {
				numPuzzles20x20 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumPuzzles25x25 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzles25x25) {
				numPuzzles25x25 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumAwards {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numAwards) {
				numAwards = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumNoXPuzzles5x5 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numNoXPuzzles5x5) {
				numNoXPuzzles5x5 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumNoXPuzzles10x10 {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numNoXPuzzles10x10) {
				numNoXPuzzles10x10 = value;
				m_bStoreStats = true;
			}
		}
	}

	public int NumPuzzlesBonus {
		set {
			if (!m_bStatsValid)
				return;
			if (value > numPuzzlesBonus) {
				numPuzzlesBonus = value;
				m_bStoreStats = true;
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Unlock this achievement
	//-----------------------------------------------------------------------------
	private void UnlockAchievement(Achievement_t achievement) {
		// Setting the flag first keeps Update from unlocking the same achievement again on later
		// frames.
		achievement.m_bAchieved = true;

		// Mark as achieved on Steam
		SteamUserStats.SetAchievement(achievement.m_strAchievementID);

		// Force store
		m_bStoreStats = true;
	}
	
	/// <summary>
	/// Unknown IDs do nothing. This path does not check m_bStatsValid: before the stats arrive Steam
	/// refuses the unlock, and OnUserStatsReceived makes it again; the store it requests waits in
	/// Update until the stats are valid.
	/// </summary>
	private void UnlockAchievement(string achievementId) {
		Achievement_t a = GetAchievementByID(achievementId);
		
		if (a != null) {
			UnlockAchievement(a);
		}
	}
	
	private Achievement_t GetAchievementByID(string id) {
		foreach (Achievement_t a in m_Achievements) {
			if (a.m_strAchievementID == id)
				return a;
		}
		return null;
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
		if (!SteamManager.Initialized)
			return;
		
		// Ignore anything thats not our gameID
		if ((ulong) m_GameID != pCallback.m_nGameID) 
			return;
			
		// On a failed result a log is written, m_bStatsValid keeps its value, and Update requests
		// the stats again.
		if (pCallback.m_eResult == EResult.k_EResultOK) {
			Debug.Log("Received stats and achievements from Steam\n");
			
			m_bStatsValid = true;
			
			// load achievements
			foreach (Achievement_t achievement in m_Achievements) {
				// The out argument writes Steam's unlock state straight into the cached flag; an unlock
				// Steam refused before its stats arrived is made again. Name and description are read
				// only when the lookup succeeds.
				bool unlocked = achievement.m_bAchieved;
				bool ret = SteamUserStats.GetAchievement(achievement.m_strAchievementID, out achievement.m_bAchieved);
				if (unlocked && !achievement.m_bAchieved)
					UnlockAchievement(achievement);
				
				if (ret) {
					achievement.m_strName = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_strAchievementID, "name");
					achievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(achievement.m_strAchievementID, "desc");
				}
				else {
					Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achievement.m_strAchievementID + "\nIs it registered in the Steam Partner site?");
				}
			}
			
			// Overwrites local counters with the server values outright, even when these are
			// lower, unlike the setters, which only raise them.
			SteamUserStats.GetStat("NumPuzzles5x5", out numPuzzles5x5);
			SteamUserStats.GetStat("NumPuzzles10x10", out numPuzzles10x10);
			SteamUserStats.GetStat("NumPuzzles15x15", out numPuzzles15x15);
			SteamUserStats.GetStat("NumPuzzles20x20", out numPuzzles20x20);
			SteamUserStats.GetStat("NumPuzzles25x25", out numPuzzles25x25);
			SteamUserStats.GetStat("NumAwards", out numAwards);
			SteamUserStats.GetStat("NumNoXPuzzles5x5", out numNoXPuzzles5x5);
			SteamUserStats.GetStat("NumNoXPuzzles10x10", out numNoXPuzzles10x10);
			SteamUserStats.GetStat("NumPuzzlesBonus", out numPuzzlesBonus);
		}
		else {
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
			m_bRequestedStats = false;
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong) m_GameID == pCallback.m_nGameID) {
			if (pCallback.m_eResult == EResult.k_EResultOK) {
				Debug.Log("StoreStats - success");
			}
			else if (pCallback.m_eResult == EResult.k_EResultInvalidParam) {
				Debug.Log("StoreStats - some failed to validate");
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				UserStatsReceived_t pCallback2 = new UserStatsReceived_t();
				pCallback2.m_eResult = EResult.k_EResultOK;
				pCallback2.m_nGameID = (ulong) m_GameID;
				OnUserStatsReceived(pCallback2);
			}
			else {
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	private void OnAchievementStored(UserAchievementStored_t pCallback) {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong) m_GameID == pCallback.m_nGameID) {
			// A max progress of zero marks a full unlock; any other value means Steam is reporting
			// progress toward it.
			if (pCallback.m_nMaxProgress == 0) {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else {
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	/// <summary>
	/// Event-driven achievements, unlocked directly by game code rather than by the counter checks
	/// in Update.
	/// </summary>
	public void OnTutoBeginnerComplete() { UnlockAchievement("ACH_TUTO_BEGINNER"); }
	public void OnTutoExpertComplete() { UnlockAchievement("ACH_TUTO_EXPERT"); }
	public void OnFirstPuzzleComplete() { UnlockAchievement("ACH_FIRST_PUZZLE"); }
	public void OnUnlock150PuzzlesComplete() { UnlockAchievement("ACH_UNLOCK_150_PUZZLES"); }
	public void OnCaughtComplete() { UnlockAchievement("ACH_CAUGHT"); }
	public void OnScannerComplete() { UnlockAchievement("ACH_SCANNER"); }
}
