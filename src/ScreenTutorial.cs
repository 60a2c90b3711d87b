/*
 * Tutorial menu from which the player picks the beginner or expert lesson, returns to the main
 * screen, or opens settings. Open shows particles and the logo, sets the beginner button's lock
 * state from the saved profile, and subscribes the B button to go back. Every exit path calls
 * Close, which removes that subscription, before the next screen is opened by its type name.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

// -----------------------------------------------------------------------------
//
// ScreenTutorial - 29/11/2017
//
// -----------------------------------------------------------------------------

public class ScreenTutorial : TScreen
{

    public PButtonLock          buttonBeginner;

    public NavigationGroup      navGroup { get; private set; }

    // -------------------------------------------------------------------------
    // Unity
    // -------------------------------------------------------------------------

    public void Awake()
    {
        navGroup = GetComponent<NavigationGroup>();
    }

    // -------------------------------------------------------------------------

    public override void Open()
    {
        base.Open();

        Singleton<ParticlesManager>.Get.Enable(true);
        PanelLogo.Get.Open(false);

        // Passes the saved tutoBeginnerFinished flag; after a first completion, the beginner
        // lesson sets buttonBeginner.toUnlock just before reopening this screen.
        buttonBeginner.Init(PlayerManager.profile.tutoBeginnerFinished);

        // navGroup comes from Awake and is null if the object carries no NavigationGroup.
        if(navGroup != null)
            navGroup.SelectFirst();

        Singleton<UIController>.Get.onPressB += OnPressB;
    }

    // -------------------------------------------------------------------------

    public override void Close()
    {
        // Must match the subscription in Open, or B presses would keep calling OnClickBack after
        // this screen has closed.
        Singleton<UIController>.Get.onPressB -= OnPressB;

        base.Close();
    }

    // -------------------------------------------------------------------------

    private void OnPressB()
    {
        Singleton<AudioManager>.Get.PlaySound(Main.Get.soundClick);

        OnClickBack();
    }

    // -------------------------------------------------------------------------

    public void OnClickBeginner()
    {
        Close();
        ScreenManager.Open(typeof(ScreenTutorialBeginner).ToString());
    }

    // -------------------------------------------------------------------------

    public void OnClickExpert()
    {
        Close();
        ScreenManager.Open(typeof(ScreenTutorialExpert).ToString());
    }

    // -------------------------------------------------------------------------

    public void OnClickBack()
    {
        Close();
        ScreenManager.Open(typeof(ScreenMain).ToString());
    }

    // -------------------------------------------------------------------------

    public void OnClickSettings()
    {
        navGroup.SetNavigation(false);
        Singleton<UIController>.Get.onPressB -= OnPressB;
        PanelGeneral.Get.buttonClose.onClick.AddListener(OnCloseSettings);
        PanelGeneral.Get.Open();
    }

    // -------------------------------------------------------------------------

    public void OnCloseSettings()
    {
        // The listener removes itself first, so it runs once each time settings is opened instead
        // of piling up on the shared close button.
        PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
        Singleton<UIController>.Get.onPressB += OnPressB;
    }

}
