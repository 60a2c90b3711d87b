/*
 * Workshop menu with play, create, back and settings actions. Open selects the first entry and
 * subscribes B to go back. Only when the previous screen was not ScreenMain does it also show the
 * logo and particles and fade the fader out from the main colour. Play shows a "coming soon"
 * message, Create fades to the main colour and then switches to ScreenEditor, and settings
 * suspends navigation until its close button is pressed.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.Events;

using DG.Tweening;

// -----------------------------------------------------------------------------
//
// ScreenWorkshop - 22/06/2018
//
// -----------------------------------------------------------------------------

public class ScreenWorkshop : TScreen
{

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

        if (navGroup != null)
            navGroup.SelectFirst();

        Singleton<UIController>.Get.onPressB += OnPressB;

        // Arriving from ScreenMain skips the logo, the particles and the fade-out.
        if (ScreenManager.instance.previousScreen != ScreenManager.GetScreen<ScreenMain>())
        {
            PanelLogo.Get.Open(false);

            Singleton<ParticlesManager>.Get.Enable(true);

            Singleton<Fader>.Get.FadeOut(Singleton<ColorManager>.Get.mainColor, 1f);
        }
    }

    // -------------------------------------------------------------------------

    public override void Close()
    {
        // Pairs with the subscription in Open, so B stops returning to the main screen once this
        // screen is closed.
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

    public void OnClickPlay()
    {
        // The dialog has a single OK button (the second label is null); OnCloseMessage re-enables
        // navigation and reselects the remembered entry.
        PanelMessage.Get.Open("The Workshop will be available soon.\n\nWatch for upcoming announcements on the store page.", "Workshop browser",
            "OK", null, OnCloseMessage);
    }

    // -------------------------------------------------------------------------

    public void OnCloseMessage()
    {
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnClickCreate()
    {
        // Close and the editor open are deferred to the FadeIn callback instead of running at
        // once.
        Singleton<Fader>.Get.FadeIn(Singleton<ColorManager>.Get.mainColor, 1f, 0f, () =>
        {
            Close();
            ScreenManager.Open(typeof(ScreenEditor).ToString());
        });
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
        // The listener removes itself, so each settings close triggers exactly one restore.
        PanelGeneral.Get.buttonClose.onClick.RemoveListener(OnCloseSettings);
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
        Singleton<UIController>.Get.onPressB += OnPressB;
    }

}
