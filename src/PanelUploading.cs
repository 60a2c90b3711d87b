/*
 * Submits the prepared Workshop item update with the change note and shows how it went. Show
 * resets the outcome flags, shows a spinner, locks the close button and subscribes to the submit
 * callback. The callback picks one of three outcomes (agreement needed, error, success), sets the
 * message and pops in the matching icon. On a first successful upload the new item id is stored in
 * the work and saved, and the staging folder is deleted. Closing after success also hides both
 * settings panels, and closing after a refused agreement opens the agreement page in the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using DG.Tweening;

public class PanelUploading : MonoBehaviour
{
    public static PanelUploading Get;

    public PButton      buttonClose;
    public GameObject   progress;
    public GameObject   result;
    public Image        iconBad, iconGood;
    public Text         textResult;

    bool uploadSucceed    = false;
    bool needAgreement    = false;

    void Awake()
    {
        Get = this;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Reset on every Show, so an earlier attempt's outcome cannot change what closing does.
        uploadSucceed = false;
        needAgreement = false;

        gameObject.SetActive(true);
        progress.SetActive(true);
        result.SetActive(false);

        buttonClose.button.interactable = false;

        SteamWorkshop.Get.onSubmitItem += OnSteamSubmit;
        SteamWorkshop.Get.SubmitItemUpdate(PanelUpload.Get.inputChangeNote.text);
    }

    public void OnSteamSubmit(SubmitItemUpdateResult_t pCallback, bool bIOFailure)
    {
        // Unsubscribing first makes each submit report exactly once.
        SteamWorkshop.Get.onSubmitItem -= OnSteamSubmit;

        progress.SetActive(false);
        result.SetActive(true);
        iconBad.gameObject.SetActive(false);
        iconGood.gameObject.SetActive(false);
        textResult.gameObject.SetActive(true);

        Image icon;

        // Tested before the result code, because this case needs its own message and its own
        // action on close.
        if (pCallback.m_bUserNeedsToAcceptWorkshopLegalAgreement)
        {
            textResult.text = "You need to agree Workshop Legal Agreement to upload puzzles.\n\nPlease accept the agreement and restart the upload.";
            icon = iconBad;

            needAgreement = true;
        }
        else if (pCallback.m_eResult != EResult.k_EResultOK)
        {
            textResult.text = "An error occured during the uploading.\n\nError: " + pCallback.m_eResult;
            icon = iconBad;
        }
        else
        {
            textResult.text = "Your puzzle has been uploaded in the Workshop!\n\n";
            icon = iconGood;

            // Saving the id only on the first upload makes later uploads take the update branch in
            // OnCapturePreview, so they reuse this item instead of creating another.
            if(Main.Get.currentWork.workshopId == null)
            {
                Main.Get.currentWork.workshopId = SteamWorkshop.Get.PublishedFileId.ToString();

                string filepath = PanelEdit.Get.dirpath + "/" + PanelEdit.Get.workFilename;
                DataManager.SaveWork(Main.Get.currentWork, filepath);
            }

            System.IO.Directory.Delete(PanelUpload.Get.workshopPath, true);

            uploadSucceed = true;
        }

        icon.gameObject.SetActive(true);
        // From turns the scale-to-0 tween around, so the icon grows from zero to its set size over
        // 0.8 seconds with a slight overshoot.
        icon.transform.DOScale(0, 0.8f).From().SetEase(Ease.OutBack).OnComplete(()=> { textResult.gameObject.SetActive(true); });

        buttonClose.button.interactable = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        if(uploadSucceed)
        {
            PanelPublishSettings.Get.Hide();
            PanelUpload.Get.Hide();
        }

        gameObject.SetActive(false);

        if (needAgreement)
        {
            SteamFriends.ActivateGameOverlayToWebPage("http://steamcommunity.com/sharedfiles/workshoplegalagreement");
        }
    }
}
