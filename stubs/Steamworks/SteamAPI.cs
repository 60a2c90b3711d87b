// Stand-in for Steamworks.NET's SteamAPI, callbacks, ids and the local Steam client: one local user, state kept under persistentDataPath/steam.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
	public static class SteamAPI
	{
		internal static bool inited;
		internal static string root;
		internal static string userName;
		internal static CSteamID user;
		internal static AppId_t app;
		static ulong nextCall;
		static readonly List<System.Action> queue = new List<System.Action>();
		internal static readonly List<object> callbacks = new List<object>();
		internal static readonly Dictionary<ulong, object> calls = new Dictionary<ulong, object>();

		/// <summary>
		/// Always succeeds here: no Steam client is needed, and the Steam ID is derived from the OS
		/// user name rather than a Steam account, unlike Steamworks, where Init returns false
		/// without a running client.
		/// </summary>
		public static bool Init()
		{
			root = Path.Combine(UnityEngine.Application.persistentDataPath, "steam");
			Directory.CreateDirectory(root);
			uint id;
			app = new AppId_t(File.Exists("steam_appid.txt") && uint.TryParse(File.ReadAllText("steam_appid.txt").Trim(), out id) ? id : 480u);
			userName = System.Environment.UserName;
			uint account = 2166136261;
			foreach (char c in userName) account = (account ^ c) * 16777619;
			user = new CSteamID(76561197960265728UL + account);
			queue.Clear();
			calls.Clear();
			inited = true;
			SteamUserStats.Load();
			SteamUGC.Load();
			return true;
		}

		public static void Shutdown()
		{
			inited = false;
			queue.Clear();
			calls.Clear();
		}

		public static void RunCallbacks()
		{
			System.Action[] run = queue.ToArray();
			queue.Clear();
			foreach (System.Action a in run) a();
		}

		internal static bool Dead(System.Delegate d)
		{
			return d == null || (d.Target is UnityEngine.Object && (UnityEngine.Object)d.Target == null);
		}

		internal static void Post<T>(T data, System.Action delivered = null)
		{
			queue.Add(() =>
			{
				if (delivered != null) delivered();
				foreach (object o in callbacks.ToArray())
				{
					Callback<T> c = o as Callback<T>;
					if (c == null) continue;
					if (Dead(c.func)) callbacks.Remove(c);
					else c.func(data);
				}
			});
		}

		internal static SteamAPICall_t Call<T>(T data)
		{
			ulong h = ++nextCall;
			queue.Add(() =>
			{
				object o;
				if (!calls.TryGetValue(h, out o)) return;
				calls.Remove(h);
				CallResult<T> r = (CallResult<T>)o;
				// bIOFailure is always false in this stub, while Steam passes true on an I/O
				// failure.
				if (!Dead(r.func)) r.func(data, false);
			});
			return new SteamAPICall_t(h);
		}

		internal static uint Now()
		{
			return (uint)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		internal DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> c = new Callback<T> { func = func };
			SteamAPI.callbacks.Add(c);
			return c;
		}
	}

	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		internal APIDispatchDelegate func;
		ulong call;

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T> { func = func };
		}

		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			if (call != 0) SteamAPI.calls.Remove(call);
			call = hAPICall.m_SteamAPICall;
			if (call != 0) SteamAPI.calls[call] = this;
		}
	}

	public struct SteamAPICall_t
	{
		internal ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
	}

	public struct AppId_t
	{
		internal uint m_AppId;
		public static readonly AppId_t Invalid = new AppId_t(0);
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct AccountID_t
	{
		internal uint m_AccountID;
	}

	public struct CSteamID
	{
		internal ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct CGameID
	{
		internal ulong m_GameID;
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}

	public struct PublishedFileId_t
	{
		public ulong m_PublishedFileId;
		public PublishedFileId_t(ulong value) { m_PublishedFileId = value; }
		public override string ToString() { return m_PublishedFileId.ToString(); }
	}

	public struct UGCQueryHandle_t
	{
		internal ulong m_UGCQueryHandle;
		public UGCQueryHandle_t(ulong value) { m_UGCQueryHandle = value; }
	}

	public struct UGCUpdateHandle_t
	{
		internal ulong m_UGCUpdateHandle;
		public UGCUpdateHandle_t(ulong value) { m_UGCUpdateHandle = value; }
	}

	public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }
	public enum ERemoteStoragePublishedFileVisibility { k_ERemoteStoragePublishedFileVisibilityPublic = 0, k_ERemoteStoragePublishedFileVisibilityFriendsOnly = 1, k_ERemoteStoragePublishedFileVisibilityPrivate = 2 }
	public enum EWorkshopFileType { k_EWorkshopFileTypeCommunity = 0 }
	public enum EUGCQuery { k_EUGCQuery_RankedByPublicationDate = 1 }
	public enum EUGCMatchingUGCType { k_EUGCMatchingUGCType_Items = 0 }
	public enum EUserUGCList { }
	public enum EUserUGCListSortOrder { }

	public struct GameOverlayActivated_t { public byte m_bActive; }
	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserStatsStored_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct UserAchievementStored_t { public ulong m_nGameID; public string m_rgchAchievementName; public uint m_nCurProgress; public uint m_nMaxProgress; }
	public struct CreateItemResult_t { public const int k_iCallback = 3403; public EResult m_eResult; public PublishedFileId_t m_nPublishedFileId; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; }
	public struct SubmitItemUpdateResult_t { public const int k_iCallback = 3404; public EResult m_eResult; public bool m_bUserNeedsToAcceptWorkshopLegalAgreement; }
	public struct SteamUGCQueryCompleted_t { public EResult m_eResult; public uint m_unNumResultsReturned; }
	public struct SteamUGCDetails_t
	{
		public string m_rgchTitle;
		public ulong m_ulSteamIDOwner;
		public uint m_rtimeCreated, m_unVotesUp, m_unVotesDown;
		public float m_flScore;
	}
	public struct SteamUGCRequestUGCDetailsResult_t { }
	public struct SetUserItemVoteResult_t { }
	public struct GetUserItemVoteResult_t { }
	public struct UserFavoriteItemsListChanged_t { }
	public struct DownloadItemResult_t { }
	public struct RemoteStorageSubscribePublishedFileResult_t { public PublishedFileId_t m_nPublishedFileId; }

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return SteamAPI.user; }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return SteamAPI.app; }
	}

	public static class SteamApps
	{
		/// <summary>
		/// Gives a folder under this stub's own steam directory, created on demand, rather than the
		/// app's real install folder.
		/// </summary>
		public static uint GetAppInstallDir(AppId_t appID, out string pchFolder, uint cchFolderBufferSize)
		{
			pchFolder = "";
			if (!SteamAPI.inited || appID.m_AppId != SteamAPI.app.m_AppId) return 0;
			pchFolder = Directory.CreateDirectory(Path.Combine(SteamAPI.root, "app")).FullName;
			return (uint)pchFolder.Length + 1;
		}
	}

	public static class SteamFriends
	{
		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return SteamAPI.inited && steamIDFriend.m_SteamID == SteamAPI.user.m_SteamID ? SteamAPI.userName : "[unknown]";
		}

		/// <summary>
		/// Opens nothing in this stub: it prints the URL and queues an overlay-shown and then an
		/// overlay-hidden callback for the next RunCallbacks, whereas Steam shows the page in its
		/// overlay.
		/// </summary>
		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			if (!SteamAPI.inited) return;
			System.Console.WriteLine("Steam overlay: " + pchURL);
			SteamAPI.Post(new GameOverlayActivated_t { m_bActive = 1 });
			SteamAPI.Post(new GameOverlayActivated_t { m_bActive = 0 });
		}
	}
}
