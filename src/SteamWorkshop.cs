using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class SteamWorkshop: MonoBehaviour
{
	/// <summary>
	/// Static access point assigned in Start; it is null until that Start has run, and the last
	/// instance to start replaces any earlier one.
	/// </summary>
	public static SteamWorkshop Get;
	public delegate void OnCreateItem(CreateItemResult_t pCause, bool bIOFailure);
	public delegate void OnQueryCompleted(SteamUGCQueryCompleted_t pCause, bool bIOFailure);
	public delegate void OnSubmitItem(SubmitItemUpdateResult_t pCause, bool bIOFailure);
	/// <summary>
	/// Invoked after mPublishedFileId has been stored, so a subscriber can call UpdateItem right
	/// away.
	/// </summary>
	public OnCreateItem onCreateItem;
	public OnSubmitItem onSubmitItem;
	public OnQueryCompleted onQueryCompleted;
	
	/// <summary>
	/// Item id used by UpdateItem. It is written by the PublishedFileId setter, OnCreateItemResult
	/// and OnRemoteStorageSubscribePublishedFileResult.
	/// </summary>
	PublishedFileId_t mPublishedFileId;
	/// <summary>
	/// The single query handle shared by every query method; each CreateQuery*Request call
	/// overwrites it, so only one query can be built or read at a time.
	/// </summary>
	UGCQueryHandle_t m_UGCQueryHandle;
	/// <summary>
	/// The single update handle that every SetItem* call edits; it is replaced whenever UpdateItem
	/// runs.
	/// </summary>
	UGCUpdateHandle_t m_UGCUpdateHandle;
	
	#region Callbacks
	/// <summary>
	/// Each CallResult binds one asynchronous Steam reply type to its handler; Set on it attaches
	/// the call that CreateItem, SubmitItemUpdate or SendQueryUGCRequest returns.
	/// </summary>
	private CallResult<CreateItemResult_t> OnCreateItemResultCallResult;
	private CallResult<SubmitItemUpdateResult_t> OnSubmitItemUpdateResultCallResult;
	private CallResult<SteamUGCQueryCompleted_t> OnSteamUGCQueryCompletedCallResult;
	private CallResult<SteamUGCRequestUGCDetailsResult_t> OnSteamUGCRequestUGCDetailsResultCallResult;
	private CallResult<SetUserItemVoteResult_t> OnSetUserItemVoteResultCallResult;
	private CallResult<GetUserItemVoteResult_t> OnGetUserItemVoteResultCallResult;
	private CallResult<UserFavoriteItemsListChanged_t> OnUserFavoriteItemsListChangedCallResult;
	#endregion
	
	/// <summary>
	/// Exposes the item id as a raw ulong, wrapping it in PublishedFileId_t on write.
	/// </summary>
	public ulong PublishedFileId
	{
		get
		{
			return mPublishedFileId.m_PublishedFileId;
		}
		set
		{
			mPublishedFileId = new PublishedFileId_t(value);
		}
	}
	
	#region Callbacks
	/// <summary>
	/// Stores the returned id whatever m_eResult or bIOFailure report, so the onCreateItem
	/// subscriber has to check those values itself.
	/// </summary>
	public void OnCreateItemResult(CreateItemResult_t pCallback, bool bIOFailure)
	{
		Debug.Log("[" + CreateItemResult_t.k_iCallback + " - CreateItemResult_t] - " + pCallback.m_eResult + " -- " + pCallback.m_nPublishedFileId + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
		mPublishedFileId = pCallback.m_nPublishedFileId;
		
		if(onCreateItem != null)
			onCreateItem(pCallback, bIOFailure);
	}
	private void OnSubmitItemUpdateResult(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
	{
		Debug.Log("[" + SubmitItemUpdateResult_t.k_iCallback + " - SubmitItemUpdateResult_t] - " + pCallback.m_eResult + " -- " + pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement);
		
		if(onSubmitItem != null)
			onSubmitItem(pCallback, bIOFailure);
	}
	
	/// <summary>
	/// Results are read afterwards through GetQueryUGCResult and related methods, which use
	/// m_UGCQueryHandle. They only see this query while no new CreateQuery*Request has replaced the
	/// handle.
	/// </summary>
	private void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
	{
		if(onQueryCompleted != null)
			onQueryCompleted(pCallback, bIOFailure);
	}
	private void OnSteamUGCRequestUGCDetailsResult(SteamUGCRequestUGCDetailsResult_t pCallback, bool bIOFailure)
	{
		
	}
	
	private void OnSetUserItemVoteResult(SetUserItemVoteResult_t pCallback, bool bIOFailure)
	{
		
	}
	private void OnGetUserItemVoteResult(GetUserItemVoteResult_t pCallback, bool bIOFailure)
	{
		
	}
	
	private void OnUserFavoriteItemsListChanged(UserFavoriteItemsListChanged_t pCallback, bool bIOFailure)
	{
		
	}
	#endregion
	
	#region Global Callbacks
	private void OnDownloadItemResult(DownloadItemResult_t pCallback)
	{
		
	}
	
	/// <summary>
	/// Records the subscribed item's id, so the next UpdateItem targets that item.
	/// </summary>
	private void OnRemoteStorageSubscribePublishedFileResult(RemoteStorageSubscribePublishedFileResult_t pCallback, bool bIOFailure)
	{
		mPublishedFileId = pCallback.m_nPublishedFileId;
	}
	#endregion
	
	void Start()
	{
		Get = this;
	}

	/// <summary>
	/// Unity calls OnEnable before Start, so the CallResult objects already exist before any Set
	/// call on them.
	/// </summary>
	public void OnEnable()
	{
		OnCreateItemResultCallResult = CallResult<CreateItemResult_t>.Create(OnCreateItemResult);
		OnSubmitItemUpdateResultCallResult = CallResult<SubmitItemUpdateResult_t>.Create(OnSubmitItemUpdateResult);
		OnSteamUGCQueryCompletedCallResult = CallResult<SteamUGCQueryCompleted_t>.Create(OnSteamUGCQueryCompleted);
		OnSteamUGCRequestUGCDetailsResultCallResult = CallResult<SteamUGCRequestUGCDetailsResult_t>.Create(OnSteamUGCRequestUGCDetailsResult);
		OnSetUserItemVoteResultCallResult = CallResult<SetUserItemVoteResult_t>.Create(OnSetUserItemVoteResult);
		OnGetUserItemVoteResultCallResult = CallResult<GetUserItemVoteResult_t>.Create(OnGetUserItemVoteResult);
		OnUserFavoriteItemsListChangedCallResult = CallResult<UserFavoriteItemsListChanged_t>.Create(OnUserFavoriteItemsListChanged);
	}
	
	/// <summary>
	/// Returns silently when Steam is not initialized. Otherwise it asks for a community item under
	/// the running app's id, and the reply goes to OnCreateItemResult.
	/// </summary>
	public void CreateItem()
	{
		if(!SteamManager.Initialized)
			return;
			
		SteamAPICall_t hSteamAPICall = SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity);
		OnCreateItemResultCallResult.Set(hSteamAPICall);
	}
	/// <summary>
	/// Needs mPublishedFileId to be set first, and must run before any SetItem*, tag, content or
	/// preview call, because those write into the handle this call opens.
	/// </summary>
	public void UpdateItem()
	{
		m_UGCUpdateHandle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), mPublishedFileId);
	}
	public void SetItemTitle(string title)
	{
		SteamUGC.SetItemTitle(m_UGCUpdateHandle, title);
	}
	public void SetItemDescription(string desc)
	{
		SteamUGC.SetItemDescription(m_UGCUpdateHandle, desc);
	}
	public void SetItemUpdateLanguage(string language)
	{
		SteamUGC.SetItemUpdateLanguage(m_UGCUpdateHandle, language);
	}
	public void SetItemMetadata(string data)
	{
		SteamUGC.SetItemMetadata(m_UGCUpdateHandle, data);
	}
	public void SetItemVisibility(ERemoteStoragePublishedFileVisibility visibility)
	{
		SteamUGC.SetItemVisibility(m_UGCUpdateHandle, visibility);
	}
	public void SetItemTags(IList<string> tags)
	{
		SteamUGC.SetItemTags(m_UGCUpdateHandle, tags);
	}
	public void AddItemKeyValueTag(string key, string value)
	{
		SteamUGC.AddItemKeyValueTag(m_UGCUpdateHandle, key, value);
	}
	public void RemoveItemKeyValueTags(string key, string value)
	{
		SteamUGC.RemoveItemKeyValueTags(m_UGCUpdateHandle, key);
	}
	/// <summary>
	/// Takes a folder path whose files become the item's content when SubmitItemUpdate runs.
	/// </summary>
	public void SetItemContent(string contentFolder)
	{
		SteamUGC.SetItemContent(m_UGCUpdateHandle, contentFolder);
	}
	public void SetItemPreview(string previewFile)
	{
		SteamUGC.SetItemPreview(m_UGCUpdateHandle, previewFile);
	}
	/// <summary>
	/// Sends every change collected on the current update handle; the reply goes to
	/// OnSubmitItemUpdateResult and then to onSubmitItem.
	/// </summary>
	public void SubmitItemUpdate(string note)
	{
		SteamAPICall_t hSteamAPICall = SteamUGC.SubmitItemUpdate(m_UGCUpdateHandle, note);
		OnSubmitItemUpdateResultCallResult.Set(hSteamAPICall);
	}
	
	/// <summary>
	/// Replaces the stored query handle; the filter methods below then apply to this query until
	/// SendQueryUGCRequest is called.
	/// </summary>
	public void CreateQueryUserUGCRequest(AccountID_t unAccountID, EUserUGCList eListType, EUGCMatchingUGCType eMatchingUGCType, EUserUGCListSortOrder eSortOrder, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
	{
		m_UGCQueryHandle = SteamUGC.CreateQueryUserUGCRequest(unAccountID, eListType, eMatchingUGCType, eSortOrder, nCreatorAppID, nConsumerAppID, unPage);
	}
	
	public void CreateQueryAllUGCRequest(EUGCQuery eQueryType, EUGCMatchingUGCType eMatchingeMatchingUGCTypeFileType, AppId_t nCreatorAppID, AppId_t nConsumerAppID, uint unPage)
	{
		m_UGCQueryHandle = SteamUGC.CreateQueryAllUGCRequest(eQueryType, eMatchingeMatchingUGCTypeFileType, nCreatorAppID, nConsumerAppID, unPage);
	}
	/// <summary>
	/// unNumPublishedFileIDs gives how many entries of the array are queried.
	/// </summary>
	public void CreateQueryUGCDetailsRequest(PublishedFileId_t[] pvecPublishedFileID, uint unNumPublishedFileIDs)
	{
		m_UGCQueryHandle = SteamUGC.CreateQueryUGCDetailsRequest(pvecPublishedFileID, unNumPublishedFileIDs);
	}
	
	/// <summary>
	/// Sends the current query; on completion OnSteamUGCQueryCompleted passes on the callback,
	/// whose result count bounds the index given to GetQueryUGCResult.
	/// </summary>
	public void SendQueryUGCRequest()
	{
		SteamAPICall_t hSteamAPICall = SteamUGC.SendQueryUGCRequest(m_UGCQueryHandle);
		OnSteamUGCQueryCompletedCallResult.Set(hSteamAPICall);
	}
	/// <summary>
	/// index starts at 0 and must be below the number of results the completed query returned; the
	/// return value reports whether details were filled.
	/// </summary>
	public bool GetQueryUGCResult(uint index, out SteamUGCDetails_t pDetails)
	{
		return SteamUGC.GetQueryUGCResult(m_UGCQueryHandle, index, out pDetails);
	}
	/// <summary>
	/// cchURLSize caps how many characters may be written into pchURL.
	/// </summary>
	public bool GetQueryUGCPreviewURL(uint index, out string pchURL, uint cchURLSize)
	{
		return SteamUGC.GetQueryUGCPreviewURL(m_UGCQueryHandle, index, out pchURL, cchURLSize);
	}
	public bool GetQueryUGCMetadata(uint index, out string pchMetadata, uint cchMetadatasize)
	{
		return SteamUGC.GetQueryUGCMetadata(m_UGCQueryHandle, index, out pchMetadata, cchMetadatasize);
	}
	
	/// <summary>
	/// This and the following filter methods change the stored query handle, so they only affect a
	/// query that has not yet been sent.
	/// </summary>
	public void SetCloudFileNameFilter(string pMatchCloudFileName)
	{
		SteamUGC.SetCloudFileNameFilter(m_UGCQueryHandle, pMatchCloudFileName);
	}
	public void SetMatchAnyTag(bool bMatchAnyTag)
	{
		SteamUGC.SetMatchAnyTag(m_UGCQueryHandle, bMatchAnyTag);
	}
	public void SetSearchText(string pSearchText)
	{
		SteamUGC.SetSearchText(m_UGCQueryHandle, pSearchText);
	}
	public void SetRankedByTrendDays(uint unDays)
	{
		SteamUGC.SetRankedByTrendDays(m_UGCQueryHandle, unDays);
	}
	public bool AddRequiredTag(string pTagName)
	{
		return SteamUGC.AddRequiredTag(m_UGCQueryHandle, pTagName);
	}
	public bool AddExcludedTag(string pTagName)
	{
		return SteamUGC.AddExcludedTag(m_UGCQueryHandle, pTagName);
	}
	public bool AddRequiredKeyValueTag(string pKey, string pValue)
	{
		return SteamUGC.AddRequiredKeyValueTag(m_UGCQueryHandle, pKey, pValue);
	}
	public bool SetReturnMetadata(bool bReturnMetadata)
	{
		return SteamUGC.SetReturnMetadata(m_UGCQueryHandle, bReturnMetadata);
	}
	public bool SetReturnTotalOnly(bool bReturnTotalOnly)
	{
		return SteamUGC.SetReturnTotalOnly(m_UGCQueryHandle, bReturnTotalOnly);
	}
	/// <summary>
	/// Frees the stored query handle; call it only after the results have been read, because the
	/// Get* methods use the same handle.
	/// </summary>
	public bool ReleaseQueryUGCRequest()
	{
		return SteamUGC.ReleaseQueryUGCRequest(m_UGCQueryHandle);
	}
}
