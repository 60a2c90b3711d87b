/*
 * A difficulty picker that writes four assist flags into the player profile and then closes.
 * Beginner turns all four on, Intermediate keeps only undo and numbers, and Expert turns all four
 * off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PanelSetup : TPanel
{
    public static PanelSetup Get;

    public Button buttonBeginner;
    public Button buttonIntermediate;
    public Button buttonExpert;

    public NavigationGroup navGroup { get; private set; }

    public void Start()
    {
    
    }

    public override void Init()
    {
        // Open relies on navGroup, so Init must run before the first Open.
        navGroup = GetComponent<NavigationGroup>();

        Get = this;

        base.Init();
    }

    public override void Open()
    {

        base.Open();

        // Enables controller navigation and focuses the first button once the base panel is open.
        navGroup.SetNavigation(true);
        navGroup.SelectFirst();
    }

    public override void Close()
    {
        base.Close();
    }

    public void OnClickBeginner()
    {
        // PlayerManager.profile must be non-null here. These are the same flags that TabHints
        // later shows and edits.
        PlayerManager.profile.themeShown = true;
        PlayerManager.profile.hintsEnabled = true;
        PlayerManager.profile.undoEnabled = true;
        PlayerManager.profile.numbersEnabled = true;

        Close();
    }

    public void OnClickIntermediate()
    {
        PlayerManager.profile.themeShown = false;
        PlayerManager.profile.hintsEnabled = false;
        PlayerManager.profile.undoEnabled = true;
        PlayerManager.profile.numbersEnabled = true;

        Close();
    }

    public void OnClickExpert()
    {
        PlayerManager.profile.themeShown = false;
        PlayerManager.profile.hintsEnabled = false;
        PlayerManager.profile.undoEnabled = false;
        PlayerManager.profile.numbersEnabled = false;

        Close();
    }

}
