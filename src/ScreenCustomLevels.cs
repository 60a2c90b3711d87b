/*
 * A Workshop browser screen that queries Steam for published items ranked by publication date and
 * fills its ElementPuzzleInfo cards with the results. Open subscribes to controller and
 * window-resize events and starts the query through Test; Close unsubscribes them. Test builds the
 * request, excludes size tags outside a range through FilterSizes, subscribes OnQueryCompleted and
 * sends the request. The callback unsubscribes itself, fills as many cards as it can, and releases
 * the request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class ScreenCustomLevels : TScreen
{
    public List<ElementPuzzleInfo> elements;

    /// <summary>
    /// Size bounds for the tag filter. FilterSizes overwrites them before each query.
    /// </summary>
    private int minSize = 5;
    private int maxSize = 25;

    public NavigationGroup navGroup { get; private set; }

    public void Awake()
    {
        navGroup = GetComponent<NavigationGroup>();
    }

    public override void Open()
    {
        base.Open();

        PanelLogo.Get.Close();
        Singleton<ParticlesManager>.Get.Enable(false);
        Singleton<Fader>.Get.FadeOut(Singleton<ColorManager>.Get.mainColor, 1f, 0, null);

        if (navGroup != null) navGroup.SelectFirst();

        WindowChange.instance.windowResizeEvent += OnDimensionsChange;

        Singleton<UIController>.Get.onPressB += OnPressB;
        Singleton<UIController>.Get.onPressLShoulder += OnPressLShoulder;
        Singleton<UIController>.Get.onPressRShoulder += OnPressRShoulder;
        
        Test();
    }

    public override void Close()
    {
        Singleton<UIController>.Get.onPressB -= OnPressB;
        Singleton<UIController>.Get.onPressLShoulder -= OnPressLShoulder;
        Singleton<UIController>.Get.onPressRShoulder -= OnPressRShoulder;

        WindowChange.instance.windowResizeEvent -= OnDimensionsChange;

        base.Close();
    }

    public void OnDimensionsChange()
    {
        
    }

    public void Test()
    {
        // Asks for page 1 of all items for this app. The request must exist before metadata and
        // tag options are set on it.
        SteamWorkshop.Get.CreateQueryAllUGCRequest(EUGCQuery.k_EUGCQuery_RankedByPublicationDate, EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items, AppId_t.Invalid, SteamUtils.GetAppID(), 1u);
        SteamWorkshop.Get.SetReturnMetadata(true);

        FilterSizes();

        // Subscribed before sending so that the completion is not missed.
        SteamWorkshop.Get.onQueryCompleted += OnQueryCompleted;
        SteamWorkshop.Get.SendQueryUGCRequest();
    }

    private void FilterSizes()
    {
        minSize = 7;
        maxSize = 20;

        // Switches the request to match-any tag mode before the exclusions are added.
        SteamWorkshop.Get.SetMatchAnyTag(true);

        for (int i = 5; i <= 25; i++)
        {
            for (int j = 5; j <= 25; j++)
            {
                // Excludes every i x j tag from 5x5 to 25x25 where either side lies outside 7..20.
                // For example, 6x10 and 7x21 are excluded, while 7x20 stays.
                if (i < minSize || j > maxSize || j < minSize || i > maxSize)
                {
                    string sizeTag = i + "x" + j;
                    SteamWorkshop.Get.AddExcludedTag(sizeTag);
                }
            }
        }
    }

    private void OnQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        // Unsubscribes first so that a later query does not call this handler twice.
        SteamWorkshop.Get.onQueryCompleted -= OnQueryCompleted;

        DebugLog.Get.Log("result: " + pCallback.m_eResult);
        uint resultCount = pCallback.m_unNumResultsReturned;

        DebugLog.Get.Log("results: " + resultCount);

        // Stops at the smaller of the result count and the card count, so extra results are
        // ignored and extra cards keep their old content.
        for (uint i = 0; i < resultCount && i < elements.Count; i++)
        {
            SteamUGCDetails_t details;
            string metaData;
            SteamWorkshop.Get.GetQueryUGCResult(i, out details);
            // Metadata is read with a 5000 size limit and is shown as the card's title label.
            SteamWorkshop.Get.GetQueryUGCMetadata(i, out metaData, 5000);

            elements[(int)i].Init(details, metaData);
        }

        // Releases the request handle once all results have been read.
        SteamWorkshop.Get.ReleaseQueryUGCRequest();
    }

    public void OnClickBack()
    {
        Close();
        ScreenManager.Open("ScreenWorkshop");
    }

    public void OnClickSettings()
    {
        navGroup.SetNavigation(false);
        // The listener is added on each settings open and removed in OnCloseSettings, so the close
        // button calls back here once per open.
        PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
        PanelGeneral.Get.Open();
    }

    public void OnCloseSettings()
    {
        PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);

        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    public void OnClickPrevGroup()
    {

    }

    public void OnClickNextGroup()
    {

    }

    private void OnPressLShoulder()
    {
        OnClickPrevGroup();
    }

    private void OnPressRShoulder()
    {
        OnClickNextGroup();
    }

    private void OnPressB()
    {
        Singleton<AudioManager>.Get.PlaySound(Main.Get.soundClick);
        OnClickBack();
    }
}
