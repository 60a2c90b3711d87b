/*
 * Runs the beginner lesson as a sequence of STutoStepData assets loaded from
 * Resources/Tuto/Beginner. Each step shows a numbered header, a message and the stepsPart child
 * whose name matches the step. It then waits either for the Continue button (width 0) or for a
 * TutoGrid puzzle whose solved callback advances on its own. A full-screen fader covers every
 * rebuild and blocks clicks, and the pause button is disabled meanwhile. The shared pause panel's
 * buttons drive resume, restart and quit, and finishing the last step saves a first completion and
 * returns to the tutorial menu.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using DG.Tweening;

// -----------------------------------------------------------------------------
//
// ScreenTutorialBeginner - 29/11/2017
//
// -----------------------------------------------------------------------------

public class ScreenTutorialBeginner : TScreen
{

    public AudioClip    soundCheck;

    public Text         labelStepShadow;
    public Text         labelStep;
    public Text         labelMessage;

    public TutoGrid     grid;
    public PButton      buttonContinue, buttonPause;

    public Image        fader;

    // Step content
    public GameObject[]   stepsPart;

    /// <summary>
    /// Filled by Init; currentStep indexes steps, and nbSteps caches its length for the header and
    /// for the end-of-lesson check.
    /// </summary>
    private STutoStepData[]   steps;
    private int               currentStep, nbSteps;

    private NavigationGroup   navGroup;

    // -------------------------------------------------------------------------
    // Unity
    // -------------------------------------------------------------------------

    public void Awake()
    {
        navGroup    = GetComponent<NavigationGroup>();

        // Every part starts hidden so that only the one chosen by InitStep is ever shown.
        for (int i = 0; i < stepsPart.Length; i++)
        {
            stepsPart[i].SetActive(false);
        }
    }

	// -------------------------------------------------------------------------

    public override void Open()
    {
        base.Open();

        PanelLogo.Get.Close();

        Singleton<ParticlesManager>.Get.Enable(false);

        // PanelPause's buttons are shared with other screens, so each listener added here, and the
        // hidden suspend row, is undone one for one in Close.
        PanelPause.Get.buttonResume.onClick.AddListener(OnClosePause);
        PanelPause.Get.buttonSuspend.transform.parent.gameObject.SetActive(false);
        PanelPause.Get.buttonRestart.onClick.AddListener(OnClickRestart);
        PanelPause.Get.buttonGiveUp.onClick.AddListener(OnClickQuit);

        // Stays off until the first fade-in completes, so pause cannot open over the opaque fader.
        buttonPause.button.interactable = false;

        Init();
        InitStep();

        Singleton<UIController>.Get.onPressStart  += OnPressStart;
        // Start and Escape both route to OnPressStart, which does nothing while the pause button
        // is not interactable.
        Singleton<UIController>.Get.onPressEscape += OnPressStart;
    }

    // -------------------------------------------------------------------------

    public override void Close()
    {
        Singleton<UIController>.Get.onPressStart  -= OnPressStart;
        Singleton<UIController>.Get.onPressEscape -= OnPressStart;

        PanelPause.Get.buttonResume.onClick.RemoveListener(OnClosePause);
        PanelPause.Get.buttonSuspend.transform.parent.gameObject.SetActive(true);
        PanelPause.Get.buttonRestart.onClick.RemoveListener(OnClickRestart);
        PanelPause.Get.buttonGiveUp.onClick.RemoveListener(OnClickQuit);

        // Closing destroys the current grid whichever step was showing.
        grid.Destroy();

        base.Close();
    }

    // -------------------------------------------------------------------------

    public void OnPressStart()
    {
        OnClickPause();
    }

    // -------------------------------------------------------------------------

    public void OnClickNextStep()
    {
        // The fader blocks clicks, not a submit on the selected button, while it covers a step.
        if (!fader.raycastTarget)
            GoNextStep();
    }

    // -------------------------------------------------------------------------

    public void OnClickPause()
    {
        // The pause button is off during fades and after a grid is solved, which keeps the pause
        // panel from opening mid-transition.
        if (buttonPause.button.interactable)
        {
            GameCell.interactive = false;
            grid.gameObject.SetActive(false);

            navGroup.SetNavigation(false);
            PanelPause.Get.Open();
        }
    }

    // -------------------------------------------------------------------------

    public void OnClosePause()
    {
        // On a message-only step (width 0), the grid stays hidden and cell input stays off. On a
        // grid step, cells take input again 0.15 s after the grid reappears.
        if (steps[currentStep].width > 0)
        {
            grid.gameObject.SetActive(true);
            DOVirtual.DelayedCall(0.15f, () =>
            {
                GameCell.interactive = true;
            });
        }

        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnClickRestart()
    {
        // Init makes the fader opaque and resets to step 0; InitStep then builds that step and
        // fades back in.
        PanelPause.Get.Close();

        // Navigation comes back on here (cell input when the next grid is built) and, as in
        // GoNextStep, pause stays off and the old grid is destroyed before step 0 is built.
        navGroup.SetNavigation(true);
        buttonPause.button.interactable = false;
        grid.Destroy();

        Init();
        InitStep();
    }

    // -------------------------------------------------------------------------

    public void OnClickQuit()
    {
        // The pause panel's navigation stays off while the confirm box is up. NO goes to
        // OnCloseMessage to restore it, and YES goes to OnConfirmQuit.
        PanelPause.Get.navGroup.SetNavigation(false);
        PanelMessage.Get.Open("Are you sure you want to quit the introduction?\n\nThe progress will be lost.", "Quit introduction",
                                "YES", "NO", OnConfirmQuit, OnCloseMessage);
    }

    // -------------------------------------------------------------------------

    public void OnCloseMessage()
    {
        PanelPause.Get.navGroup.SetNavigation(true);
        PanelPause.Get.navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnConfirmQuit()
    {
        PanelPause.Get.Close();
        // Close removes the pause-panel listeners and destroys the grid before the tutorial menu
        // opens.
        Close();
        ScreenManager.Open(typeof(ScreenTutorial).ToString());
    }

    // -------------------------------------------------------------------------
    // Game
    // -------------------------------------------------------------------------

    private void Init()
    {
        // Set color
        Color col = Singleton<ColorManager>.Get.mainColor;
        // Alpha is forced to 1 so the fader starts fully opaque whatever alpha mainColor carries;
        // raycastTarget makes it swallow clicks until the fade-in ends.
        col.a = 1f;
        fader.color = col;
        fader.raycastTarget = true;

        // Load steps
        steps = Resources.LoadAll<STutoStepData>("Tuto/Beginner");
        currentStep = 0;
        // An empty folder leaves nbSteps at 0, and the steps[currentStep] read in InitStep then
        // throws.
        nbSteps     = steps.Length;
    }

	// -------------------------------------------------------------------------

    private void InitStep()
    {
        for (int i = 0; i < stepsPart.Length; i++)
        {
            stepsPart[i].SetActive(false);
        }

        STutoStepData step = steps[currentStep];
        // Both numbers are padded to two digits, so the third of twelve steps reads "STEP 03/12".
        labelStepShadow.text    = "STEP " + string.Format("{0:00}/{1:00}", (currentStep + 1), nbSteps);
        labelStep.text          = "<color=#FFAE00FF>STEP</color> " + string.Format("{0:00}/{1:00}", (currentStep + 1), nbSteps);
        labelMessage.text       = step.message;
        labelMessage.alignment  = step.centerMessage ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;

        // Width 0 marks a message-only step that advances through the Continue button rather than
        // through a puzzle.
        if (step.width == 0)
        {
            grid.gameObject.SetActive(false);
            grid.checkmark.gameObject.SetActive(false);
            buttonContinue.gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(null);

            navGroup.SelectFirst();
        }
        else
        {
            buttonContinue.gameObject.SetActive(false);

            grid.gameObject.SetActive(true);
            grid.cursor.gameObject.SetActive(true);
            grid.checkmark.gameObject.SetActive(true);
            grid.Init(step);
            // The callbacks are assigned again for every grid step because OnGridReady and
            // OnGridSolved clear them after one call.
            grid.onGridSolved = OnGridSolved;
            grid.onGridReady  = OnGridReady;
        }

        // Content visibility
        for (int i = 0; i < stepsPart.Length; i++)
        {
            // Only the first part whose GameObject name equals the step asset's name is shown; if
            // none matches, all parts stay hidden.
            if(stepsPart[i].name == step.name)
            {
                stepsPart[i].SetActive(true);
                break;
            }
        }

        // Pause becomes usable here when the fade-in ends, and on grid steps also in OnGridReady,
        // whichever runs.
        fader.DOFade(0f, 1f).OnComplete(() =>
        {
            fader.raycastTarget = false;
            buttonPause.button.interactable = true;
        });
    }

    // -------------------------------------------------------------------------

    private void GoNextStep()
    {
        // Stays off through the fade to opaque; the fade-in in InitStep turns it back on.
        buttonPause.button.interactable = false;

        // The index moves on at once, but the old grid is destroyed and the next step built only
        // after the one-second fade has covered the screen.
        currentStep++;

        if (currentStep < nbSteps)
        {
            fader.raycastTarget = true;
            fader.DOFade(1f, 1f).OnComplete(() =>
            {
                grid.Destroy();
                InitStep();
            });
        }
        else
        {
            fader.raycastTarget = true;
            fader.DOFade(1f, 1f).OnComplete(() =>
            {
                Close();

                // Only the first completion sets the flag, updates the achievement, saves, and
                // marks the beginner button to play its unlock; a replay simply returns to the
                // menu.
                if (!PlayerManager.profile.tutoBeginnerFinished)
                {
                    PlayerManager.profile.tutoBeginnerFinished = true;

                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_TUTO_BEGINNER", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;

                    // Save stats and achievements
                    SteamStatsAndAchievements.Get.OnTutoBeginnerComplete();
                    PlayerManager.Save();

                    // Must be set before ScreenTutorial opens, because its Open initialises
                    // buttonBeginner.
                    ScreenManager.GetScreen<ScreenTutorial>().buttonBeginner.toUnlock = true;
                }

                ScreenManager.Open(typeof(ScreenTutorial).ToString());
            });
        }
    }

    // -------------------------------------------------------------------------
    // Other
    // -------------------------------------------------------------------------

    public void OnGridReady()
    {
        // Cleared so the handler runs once per grid; InitStep assigns it again for the next grid.
        grid.onGridReady = null;

        buttonPause.button.interactable = true;

        // Places the selection on cell 0 once the grid is ready.
        grid.SelectCell(0);
    }

    // -------------------------------------------------------------------------

    public void OnGridSolved()
    {
        // Cleared so that a second solved report cannot start another advance.
        grid.onGridSolved = null;

        buttonPause.button.interactable = false;

        // Timeline from the solve: the checkmark fill runs from 0.3 s to 1.3 s, the sound plays at
        // 0.8 s, and GoNextStep is called 1 s after the fill ends, at 2.3 s.
        DOVirtual.DelayedCall(0.8f, () =>
        {
            Singleton<AudioManager>.Get.PlaySound(soundCheck);
        });

        grid.checkmark.DOFillAmount(1f, 1f).SetEase(Ease.InQuart).SetDelay(0.3f).OnComplete(() =>
        {
            DOVirtual.DelayedCall(1f, () =>
            {
                GoNextStep();
            });
        });
    }

}
