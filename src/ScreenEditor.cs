/*
 * A puzzle editor screen that starts a new untitled work sized to the edit panel's minimum columns
 * and rows, shows the edit panel instead of the test panel, and resets the palette. Back fades in,
 * closes the screen and opens the workshop screen.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenEditor : TScreen
{
    public static ScreenEditor Get;

    public AudioClip music;

    public PanelEdit panelEdit;
    public PanelTest panelTest;

    public override void Open()
    {
        // Get is set in Open rather than Awake, so it is only valid after the screen has been
        // opened once.
        Get = this;
        base.Open();

        PanelLogo.Get.Close();
        Singleton<ParticlesManager>.Get.Enable(false);
        Singleton<Fader>.Get.FadeOut(Singleton<ColorManager>.Get.mainColor, 1f, 0, null);

        Main.Get.currentWork = new WorkData("Untitled", "No theme", "Elrelor Games", panelEdit.minColumns, panelEdit.minRows);

        panelTest.gameObject.SetActive(false);
        panelEdit.gameObject.SetActive(true);

        panelEdit.panelPalette.ResetColors();

        panelEdit.Open();
        panelEdit.OnClickResetColors();
    }

    public override void Close()
    {
        panelEdit.Close();

        base.Close();
    }

    public void OnClickBack()
    {
        Singleton<Fader>.Get.FadeIn(Singleton<ColorManager>.Get.mainColor, 1f, 0f, delegate
        {
            Close();

            ScreenManager.Open("ScreenWorkshop");
        });
    }
}
