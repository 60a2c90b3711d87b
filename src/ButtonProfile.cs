/*
 * Shows and manages one save slot: a null entry at index in PlayerManager.data.profiles is an
 * empty slot, labelled "No Save" with the erase button hidden. Selecting makes the slot current
 * and creates a Profile for an empty one. Erasing clears the slot only after the message panel
 * calls OnConfirmErase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonProfile : PButton {

    public int index;
    public Text label;
    public Button buttonErase;
    public string textLabel;

    public void Init () {
        if(PlayerManager.data.profiles[index] == null) {
            label.text = "No Save";
            buttonErase.gameObject.SetActive(false);
        } else {
            label.text = textLabel;
            buttonErase.gameObject.SetActive(true);
        }
    }

    public void OnClickSelect () {
        PlayerManager.data.currentProfile = index;
        // Save runs only when a Profile is created here, so picking a filled slot changes
        // currentProfile without saving.
        if(PlayerManager.data.profiles[index] == null) {
            PlayerManager.data.profiles[index] = new Profile();
            PlayerManager.Save();
        }
    }

    public void OnClickErase () {
        PanelMessage.Get.Open("Are you sure you want to delete this save?\n\nThe game progress of this save will be lost.", "Delete save", "YES", "NO", OnConfirmErase, null, false);
    }

    public void OnConfirmErase () {
        PlayerManager.data.profiles[index] = null;
        PlayerManager.Save();
        label.text = "No Save";
        buttonErase.gameObject.SetActive(false);
    }
}
