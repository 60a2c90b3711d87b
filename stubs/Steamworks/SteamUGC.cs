// Stand-in for Steamworks.NET's SteamUGC and the Steam Workshop: items kept in steam/workshop (items.json, each item's content and preview).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Steamworks
{
	public static class SteamUGC
	{
		class Item
		{
			public ulong id, owner;
			public uint created, updated, votesUp, votesDown;
			public string title = "", description = "", metadata = "", language, content, preview;
			public ERemoteStoragePublishedFileVisibility visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
			public List<string> tags = new List<string>(), notes = new List<string>();
			public Dictionary<string, List<string>> keyValues = new Dictionary<string, List<string>>();
		}

		class Update
		{
			public ulong id;
			public string title, description, metadata, language, content, preview;
			public ERemoteStoragePublishedFileVisibility? visibility;
			public List<string> tags, removeKeys = new List<string>();
			public List<string[]> addKeyValues = new List<string[]>();
		}

		class Query
		{
			public bool all, any, metadata, totalOnly;
			public uint owner, page = 1;
			public HashSet<ulong> ids;
			public string text, cloudFile;
			public List<string> required = new List<string>(), excluded = new List<string>();
			public List<string[]> keyValues = new List<string[]>();
			public List<Item> results = new List<Item>();
		}

		static List<Item> items = new List<Item>();
		static readonly Dictionary<ulong, Update> updates = new Dictionary<ulong, Update>();
		static readonly Dictionary<ulong, Query> queries = new Dictionary<ulong, Query>();
		static ulong nextHandle;

		static string Dir { get { return Path.Combine(SteamAPI.root, "workshop"); } }
		static string FilePath { get { return Path.Combine(Dir, "items.json"); } }

		internal static void Load()
		{
			items = File.Exists(FilePath) ? JsonConvert.DeserializeObject<List<Item>>(File.ReadAllText(FilePath)) : new List<Item>();
			updates.Clear();
			queries.Clear();
		}

		static void Save()
		{
			Directory.CreateDirectory(Dir);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(items, Formatting.Indented));
		}

		static bool Edit<T>(Dictionary<ulong, T> map, ulong h, System.Action<T> set)
		{
			T v;
			if (!map.TryGetValue(h, out v)) return false;
			set(v);
			return true;
		}

		static bool EditUpdate(UGCUpdateHandle_t h, System.Action<Update> set) { return Edit(updates, h.m_UGCUpdateHandle, set); }
		static bool EditQuery(UGCQueryHandle_t h, System.Action<Query> set) { return Edit(queries, h.m_UGCQueryHandle, set); }

		static UGCQueryHandle_t NewQuery(Query q)
		{
			if (!SteamAPI.inited) return default(UGCQueryHandle_t);
			queries[++nextHandle] = q;
			return new UGCQueryHandle_t(nextHandle);
		}

		static Item Result(UGCQueryHandle_t h, uint index)
		{
			Query q;
			return queries.TryGetValue(h.m_UGCQueryHandle, out q) && index < q.results.Count ? q.results[(int)index] : null;
		}

		static bool Has(List<string> list, string s)
		{
			return list != null && list.Contains(s, System.StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The app id and file type are ignored, and the item is saved at once with the next id
		/// after the highest stored one, whereas Steam uses both arguments and assigns the id
		/// itself.
		/// </summary>
		public static SteamAPICall_t CreateItem(AppId_t nConsumerAppId, EWorkshopFileType eFileType)
		{
			if (!SteamAPI.inited) return default(SteamAPICall_t);
			uint now = SteamAPI.Now();
			Item it = new Item { id = items.Count == 0 ? 1 : items.Max(i => i.id) + 1, owner = SteamAPI.user.m_SteamID, created = now, updated = now };
			items.Add(it);
			Save();
			return SteamAPI.Call(new CreateItemResult_t { m_eResult = EResult.k_EResultOK, m_nPublishedFileId = new PublishedFileId_t(it.id) });
		}

		public static UGCUpdateHandle_t StartItemUpdate(AppId_t nConsumerAppId, PublishedFileId_t nPublishedFileID)
		{
			if (!SteamAPI.inited) return default(UGCUpdateHandle_t);
			updates[++nextHandle] = new Update { id = nPublishedFileID.m_PublishedFileId };
			return new UGCUpdateHandle_t(nextHandle);
		}

		public static bool SetItemTitle(UGCUpdateHandle_t handle, string pchTitle) { return EditUpdate(handle, u => u.title = pchTitle); }
		public static bool SetItemDescription(UGCUpdateHandle_t handle, string pchDescription) { return EditUpdate(handle, u => u.description = pchDescription); }
		/// <summary>
		/// Steam keeps a title and description for each language, but this stub stores a single
		/// language value, and every title or description overwrites the item's one pair.
		/// </summary>
		public static bool SetItemUpdateLanguage(UGCUpdateHandle_t handle, string pchLanguage) { return EditUpdate(handle, u => u.language = pchLanguage); }
		public static bool SetItemMetadata(UGCUpdateHandle_t handle, string pchMetaData) { return EditUpdate(handle, u => u.metadata = pchMetaData); }
		public static bool SetItemVisibility(UGCUpdateHandle_t handle, ERemoteStoragePublishedFileVisibility eVisibility) { return EditUpdate(handle, u => u.visibility = eVisibility); }
		public static bool SetItemTags(UGCUpdateHandle_t updateHandle, IList<string> pTags) { return EditUpdate(updateHandle, u => u.tags = new List<string>(pTags)); }
		public static bool AddItemKeyValueTag(UGCUpdateHandle_t handle, string pchKey, string pchValue) { return EditUpdate(handle, u => u.addKeyValues.Add(new[] { pchKey, pchValue })); }
		public static bool RemoveItemKeyValueTags(UGCUpdateHandle_t handle, string pchKey) { return EditUpdate(handle, u => u.removeKeys.Add(pchKey)); }
		public static bool SetItemContent(UGCUpdateHandle_t handle, string pszContentFolder) { return EditUpdate(handle, u => u.content = pszContentFolder); }
		public static bool SetItemPreview(UGCUpdateHandle_t handle, string pszPreviewFile) { return EditUpdate(handle, u => u.preview = pszPreviewFile); }

		public static SteamAPICall_t SubmitItemUpdate(UGCUpdateHandle_t handle, string pchChangeNote)
		{
			Update u;
			if (!updates.TryGetValue(handle.m_UGCUpdateHandle, out u)) return default(SteamAPICall_t);
			updates.Remove(handle.m_UGCUpdateHandle);
			Item it = items.Find(i => i.id == u.id);
			bool ok = it != null && it.owner == SteamAPI.user.m_SteamID && (u.content == null || Directory.Exists(u.content)) && (u.preview == null || File.Exists(u.preview));
			if (ok)
			{
				string dir = Path.Combine(Dir, it.id.ToString());
				if (u.content != null)
				{
					it.content = Path.Combine(dir, "content");
					if (Directory.Exists(it.content)) Directory.Delete(it.content, true);
					Copy(u.content, it.content);
				}
				if (u.preview != null)
				{
					Directory.CreateDirectory(dir);
					it.preview = Path.Combine(dir, "preview" + Path.GetExtension(u.preview));
					File.Copy(u.preview, it.preview, true);
				}
				it.title = u.title ?? it.title;
				it.description = u.description ?? it.description;
				it.metadata = u.metadata ?? it.metadata;
				it.language = u.language ?? it.language;
				it.visibility = u.visibility ?? it.visibility;
				it.tags = u.tags ?? it.tags;
				foreach (string k in u.removeKeys) it.keyValues.Remove(k);
				foreach (string[] kv in u.addKeyValues)
				{
					if (!it.keyValues.ContainsKey(kv[0])) it.keyValues[kv[0]] = new List<string>();
					it.keyValues[kv[0]].Add(kv[1]);
				}
				if (!string.IsNullOrEmpty(pchChangeNote)) it.notes.Add(pchChangeNote);
				it.updated = SteamAPI.Now();
				Save();
			}
			return SteamAPI.Call(new SubmitItemUpdateResult_t { m_eResult = ok ? EResult.k_EResultOK : EResult.k_EResultInvalidParam });
		}

		static void Copy(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
		}

		/// <summary>
		/// The query type, matching type and app ids are ignored, so every query is ordered newest
		/// first by creation time, whereas Steam sorts by eQueryType.
		/// </summary>
		public static UGCQueryHandle_t CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			return NewQuery(new Query { all = true, page = unPage });
		}

		/// <summary>
		/// The list type and sort order are ignored, so only items owned by the account are found,
		/// whereas Steam's eListType selects lists such as subscribed or favorited items.
		/// </summary>
		public static UGCQueryHandle_t CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
		{
			return NewQuery(new Query { owner = unAccountID.m_AccountID, page = unPage });
		}

		public static UGCQueryHandle_t CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
		{
			return NewQuery(new Query { ids = new HashSet<ulong>(pvecPublishedFileID.Take((int)unNumPublishedFileIDs).Select(p => p.m_PublishedFileId)) });
		}

		public static bool AddRequiredTag(UGCQueryHandle_t handle, string pTagName) { return EditQuery(handle, q => q.required.Add(pTagName)); }
		public static bool AddExcludedTag(UGCQueryHandle_t handle, string pTagName) { return EditQuery(handle, q => q.excluded.Add(pTagName)); }
		public static bool AddRequiredKeyValueTag(UGCQueryHandle_t handle, string pKey, string pValue) { return EditQuery(handle, q => q.keyValues.Add(new[] { pKey, pValue })); }
		public static bool SetMatchAnyTag(UGCQueryHandle_t handle, bool bMatchAnyTag) { return EditQuery(handle, q => q.any = bMatchAnyTag); }
		public static bool SetSearchText(UGCQueryHandle_t handle, string pSearchText) { return EditQuery(handle, q => q.text = pSearchText); }
		public static bool SetCloudFileNameFilter(UGCQueryHandle_t handle, string pMatchCloudFileName) { return EditQuery(handle, q => q.cloudFile = pMatchCloudFileName); }
		/// <summary>
		/// The body is empty, so the number of trend days has no effect on results here, unlike
		/// Steam.
		/// </summary>
		public static bool SetRankedByTrendDays(UGCQueryHandle_t handle, uint unDays) { return EditQuery(handle, q => { }); }
		public static bool SetReturnMetadata(UGCQueryHandle_t handle, bool bReturnMetadata) { return EditQuery(handle, q => q.metadata = bReturnMetadata); }
		public static bool SetReturnTotalOnly(UGCQueryHandle_t handle, bool bReturnTotalOnly) { return EditQuery(handle, q => q.totalOnly = bReturnTotalOnly); }

		static bool Matches(Query q, Item i)
		{
			bool mine = i.owner == SteamAPI.user.m_SteamID;
			bool visible = i.visibility == ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic;
			if (q.ids != null ? !q.ids.Contains(i.id) || !(visible || mine) : q.all ? !visible : (uint)i.owner != q.owner || !(visible || mine)) return false;
			if (q.required.Count > 0 && !(q.any ? q.required.Any(t => Has(i.tags, t)) : q.required.All(t => Has(i.tags, t)))) return false;
			if (q.excluded.Any(t => Has(i.tags, t))) return false;
			List<string> values;
			if (q.keyValues.Any(kv => !i.keyValues.TryGetValue(kv[0], out values) || !values.Contains(kv[1]))) return false;
			if (!string.IsNullOrEmpty(q.text) && (i.title + "\n" + i.description).IndexOf(q.text, System.StringComparison.OrdinalIgnoreCase) < 0) return false;
			return string.IsNullOrEmpty(q.cloudFile) || (i.content != null && File.Exists(Path.Combine(i.content, q.cloudFile)));
		}

		public static SteamAPICall_t SendQueryUGCRequest(UGCQueryHandle_t handle)
		{
			Query q;
			if (!queries.TryGetValue(handle.m_UGCQueryHandle, out q)) return default(SteamAPICall_t);
			// Unlike Steam, the completed result never sets m_unTotalMatchingResults, so a
			// total-only query reports zero results and no count.
			q.results = q.totalOnly ? new List<Item>() : items.Where(i => Matches(q, i)).OrderByDescending(i => i.created).Skip((int)(System.Math.Max(q.page, 1) - 1) * 50).Take(50).ToList();
			return SteamAPI.Call(new SteamUGCQueryCompleted_t { m_eResult = EResult.k_EResultOK, m_unNumResultsReturned = (uint)q.results.Count });
		}

		/// <summary>
		/// Only the title, owner, creation time, votes and score are filled in, while fields Steam
		/// also returns, such as the published file id, description and tags, stay at their
		/// defaults.
		/// </summary>
		public static bool GetQueryUGCResult(UGCQueryHandle_t handle, uint index, out SteamUGCDetails_t pDetails)
		{
			Item i = Result(handle, index);
			pDetails = default(SteamUGCDetails_t);
			if (i == null) return false;
			pDetails.m_rgchTitle = i.title;
			pDetails.m_ulSteamIDOwner = i.owner;
			pDetails.m_rtimeCreated = i.created;
			pDetails.m_unVotesUp = i.votesUp;
			pDetails.m_unVotesDown = i.votesDown;
			pDetails.m_flScore = i.votesUp + i.votesDown == 0 ? 0f : (float)i.votesUp / (i.votesUp + i.votesDown);
			return true;
		}

		/// <summary>
		/// Gives a file URI for the local preview copy rather than a web address as Steam does, and
		/// cchURLSize is not applied.
		/// </summary>
		public static bool GetQueryUGCPreviewURL(UGCQueryHandle_t handle, uint index, out string pchURL, uint cchURLSize)
		{
			Item i = Result(handle, index);
			pchURL = i != null && i.preview != null ? new System.Uri(i.preview).AbsoluteUri : "";
			return i != null;
		}

		public static bool GetQueryUGCMetadata(UGCQueryHandle_t handle, uint index, out string pchMetadata, uint cchMetadatasize)
		{
			Item i = Result(handle, index);
			pchMetadata = i != null && queries[handle.m_UGCQueryHandle].metadata ? i.metadata : "";
			if (pchMetadata.Length >= cchMetadatasize) pchMetadata = pchMetadata.Substring(0, (int)System.Math.Max(cchMetadatasize, 1) - 1);
			return i != null;
		}

		public static bool ReleaseQueryUGCRequest(UGCQueryHandle_t handle)
		{
			return queries.Remove(handle.m_UGCQueryHandle);
		}
	}
}
