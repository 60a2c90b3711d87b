/*
 * Stages a puzzle for upload and fills in the Workshop item's settings. OnClickUpload builds a
 * Workshop folder under the game's install directory, creates its Content subfolder and asks the
 * preview to capture an image. The capture callback saves the puzzle into that folder, then either
 * creates a new item or reuses the stored id. Both paths end in UpdateItem, which sets the item
 * fields and hands off to PanelUploading for the submit. workshopPath is public so that panel can
 * delete the staging folder after a successful upload.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class PanelUpload : MonoBehaviour
{
    public static PanelUpload Get;

    public WorkshopPreview workshopPreview;
    public Dropdown        comboVisibility;
    public InputField      inputChangeNote;

    string steamAppPath, contentPath, previewPath;
    /// <summary>
    /// These labels must match the switch cases in UpdateItem, which picks the visibility by the
    /// selected option's text.
    /// </summary>
    string[] visibilityOptions = { "Public", "Friends only", "Private" };
    public string workshopPath { get; private set; }

    void Awake()
    {
        Get = this;
        gameObject.SetActive(false);

        comboVisibility.AddOptions(visibilityOptions.ToList());
    }

    void Start()
    {
        
    }

    public void Show()
    {
        gameObject.SetActive(true);
        workshopPreview.Init(Main.Get.currentWork.tag, Main.Get.currentWork.gridWidth, Main.Get.currentWork.gridHeight);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickLegal()
    {
        SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/workshoplegalagreement");
    }

    public void OnClickUpload()
    {
        // 1024 is the largest path length the call may write into steamAppPath.
        SteamApps.GetAppInstallDir(SteamUtils.GetAppID(), out steamAppPath, 1024);

        workshopPath = steamAppPath + "\\Workshop";
        contentPath = workshopPath + "\\Content";
        previewPath = workshopPath + "\\Preview.png";

        System.IO.Directory.CreateDirectory(contentPath);

        // The handler removes itself when it fires, so repeated uploads do not stack
        // subscriptions.
        workshopPreview.onCapture += OnCapturePreview;
        workshopPreview.Capture(previewPath);
    }

    void OnCapturePreview()
    {
        workshopPreview.onCapture -= OnCapturePreview;

        PuzzleData.Save(PuzzleManager.currentPuzzle, contentPath + "\\puzzle.ppp");

        // A null id means this work was never published, so an item is created first and its
        // creation callback continues into UpdateItem.
        if(Main.Get.currentWork.workshopId == null)
        {
            SteamWorkshop.Get.onCreateItem += OnSteamCreateItem;
            SteamWorkshop.Get.CreateItem();
        }
        else
        {
            SteamWorkshop.Get.PublishedFileId = ulong.Parse(Main.Get.currentWork.workshopId);
            UpdateItem();
        }
    }

    void OnSteamCreateItem(CreateItemResult_t pCallback, bool bIOFailure)
    {
        // Unsubscribing first makes one item creation lead to exactly one update.
        SteamWorkshop.Get.onCreateItem -= OnSteamCreateItem;
        UpdateItem();
    }

    void UpdateItem()
    {
        // For example a 10 by 15 grid gives "10x15", sent as a tag next to "Puzzle".
        string resolution = Main.Get.currentWork.gridWidth + "x" + Main.Get.currentWork.gridHeight;

        SteamWorkshop.Get.UpdateItem();
        SteamWorkshop.Get.SetItemTitle(Main.Get.currentWork.tag);
        SteamWorkshop.Get.SetItemUpdateLanguage("english");
        SteamWorkshop.Get.SetItemMetadata(Main.Get.currentWork.title);
        SteamWorkshop.Get.SetItemTags(new string[] { "Puzzle", resolution });
        SteamWorkshop.Get.SetItemContent(contentPath);
        SteamWorkshop.Get.SetItemPreview(previewPath);

        // An option text outside the three cases would leave the visibility unset.
        switch (comboVisibility.options[comboVisibility.value].text)
        {
            case "Public":
                SteamWorkshop.Get.SetItemVisibility(ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPublic);
                break;
            case "Friends only":
                SteamWorkshop.Get.SetItemVisibility(ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityFriendsOnly);
                break;
            case "Private":
                SteamWorkshop.Get.SetItemVisibility(ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate);
                break;
        }

        PanelUploading.Get.Show();
    }

    public void OnClickClose()
    {
        gameObject.SetActive(false);
    }
}
