/*
 * Pause menu shared by the game and the tutorial screens. Opening it turns on navigation, selects
 * the first button and sizes the background according to the current screen. Settings and
 * achievements open on top of it, and closing them (the settings' close button, or the achievements
 * panel by any way) runs a listener, removed as it runs, that turns this panel's navigation back on
 * and reselects the remembered button. Resume only closes the panel;
 * screens that open it attach their own listeners to the public buttons to react to resume,
 * restart and give-up.
 */
using UnityEngine;
using System;

using UnityEngine.UI;
using UnityEngine.Events;

using Random = UnityEngine.Random;

using DG.Tweening;

// -----------------------------------------------------------------------------
//
// PanelPause - 03/09/2017
//
// -----------------------------------------------------------------------------

public class PanelPause : TPanel 
{

	/// <summary>
	/// Assigned in Init, before base.Init runs.
	/// </summary>
	public static PanelPause Get;

    public Image        background;

	public Button       buttonResume;
    public Button       buttonSettings, buttonAchievements;
    public Button       buttonRestart;
    public Button       buttonSuspend;
    public Button       buttonGiveUp;

    /// <summary>
    /// Looked up in Init, so Open and the settings and achievements handlers require Init to have
    /// run first.
    /// </summary>
    public NavigationGroup navGroup { get; private set; }

	// -------------------------------------------------------------------------

	public override void Init()
	{
        navGroup = GetComponent<NavigationGroup>();

		Get   = this;

        base.Init();
	}

	// -------------------------------------------------------------------------

	public override void Open()
    {
        base.Open();

        navGroup.SetNavigation(true);
        navGroup.SelectFirst();

        // The tutorial screens hide the suspend button's parent while they are open, and for them
        // the background is 40 units shorter: 280 instead of 320.
        if(ScreenManager.instance.currentScreen is ScreenTutorialBeginner || ScreenManager.instance.currentScreen is ScreenTutorialExpert)
        {
            background.rectTransform.sizeDelta = new Vector2(260f, 280f);
        }
        else
        {
            background.rectTransform.sizeDelta = new Vector2(260f, 320f);
        }
    }

    // -------------------------------------------------------------------------

    public void OnClickRestart()
    {

    }

    // -------------------------------------------------------------------------

    public void OnClickSuspend()
    {

    }

    // -------------------------------------------------------------------------

    public void OnClickGiveUp()
    {

    }

    // -------------------------------------------------------------------------

    public void OnClickSettings()
    {
        // Navigation is off while the settings panel has focus; OnCloseSettings turns it back on
        // and reselects the button that was selected before.
        navGroup.SetNavigation(false);
        PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
        PanelGeneral.Get.Open();
    }

    // -------------------------------------------------------------------------

    public void OnCloseSettings()
    {
        PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnClickAchievements()
    {
        navGroup.SetNavigation(false);
        PanelAchievements.Get.onClose += OnCloseAchievements;
        PanelAchievements.Get.Open();
    }

    // -------------------------------------------------------------------------

    public void OnCloseAchievements()
    {
        PanelAchievements.Get.onClose -= OnCloseAchievements;
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnClickResume()
    {
        // A screen that opened the panel learns about the resume through its own onClick listener
        // on buttonResume.
        Close();
    }

    // -------------------------------------------------------------------------

    private void ColorChanged(Color newColor)
    {
        if (background != null)
            background.color = newColor;
    }
}
