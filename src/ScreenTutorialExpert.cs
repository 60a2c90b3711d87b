/*
 * Runs the expert lesson with the same step machinery as the beginner lesson, but from
 * STutoStepData assets in Resources/Tuto/Expert. A step either waits for Continue (width 0) or
 * shows a TutoGrid whose solve triggers the next step, and a full-screen fader hides each rebuild.
 * Open wires the shared pause panel's resume, restart and quit buttons, and Close unwires them.
 * Reaching the end records the expert achievement and saves the profile on every completion, then
 * returns to the tutorial menu.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using DG.Tweening;

// -----------------------------------------------------------------------------
//
// ScreenTutorialExpert - 29/11/2017
//
// -----------------------------------------------------------------------------

public class ScreenTutorialExpert : TScreen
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
    /// Loaded by Init; currentStep is the index into steps, and nbSteps bounds it in GoNextStep.
    /// </summary>
    private STutoStepData[]   steps;
    private int               currentStep, nbSteps;

    private NavigationGroup   navGroup;

    // -------------------------------------------------------------------------
    // Unity
    // -------------------------------------------------------------------------

    public void Awake()
    {
        navGroup = GetComponent<NavigationGroup>();

        // Every part starts hidden; InitStep later shows at most one.
        for(int i = 0; i < stepsPart.Length; i++)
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

        // These listeners and the hidden suspend row are reverted in Close, because other screens
        // use the same pause panel.
        PanelPause.Get.buttonResume.onClick.AddListener(OnClosePause);
        PanelPause.Get.buttonSuspend.transform.parent.gameObject.SetActive(false);
        PanelPause.Get.buttonRestart.onClick.AddListener(OnClickRestart);
        PanelPause.Get.buttonGiveUp.onClick.AddListener(OnClickQuit);

        // Remains off until the fader has faded out at the end of InitStep.
        buttonPause.button.interactable = false;

        Init();
        InitStep();

        Singleton<UIController>.Get.onPressStart  += OnPressStart;
        // Escape and Start share OnPressStart, which opens pause only while the pause button is
        // interactable.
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
        // The interactable check blocks pause during step fades and during the solve animation.
        if(buttonPause.button.interactable)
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
        // The grid comes back only on grid steps.
        if (steps[currentStep].width > 0)
        {
            grid.gameObject.SetActive(true);
        }

        // Cell input is turned back on 0.15 s after resume whether or not the current step has a
        // grid.
        DOVirtual.DelayedCall(0.15f, () =>
        {
            GameCell.interactive = true;
        });

        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    // -------------------------------------------------------------------------

    public void OnClickRestart()
    {
        // Restarting reloads the step list, returns to step 0 and rebuilds it behind a fresh
        // opaque fader.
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
        // Navigation on the pause panel is suspended while the confirm dialog is open;
        // OnCloseMessage restores it if the player picks NO.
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
        // Close unhooks the pause panel and destroys the grid before the menu is reopened.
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
        // The fader takes the theme colour at full opacity and blocks clicks until InitStep's
        // fade-out finishes.
        col.a = 1f;
        fader.color = col;
        fader.raycastTarget = true;

        // Load steps
        steps = Resources.LoadAll<STutoStepData>("Tuto/Expert");
        currentStep = 0;
        // If the folder holds no assets, nbSteps is 0 and the first InitStep indexes past the end
        // of steps.
        nbSteps     = steps.Length;
    }

	// -------------------------------------------------------------------------

    private void InitStep()
    {
        for(int i = 0; i < stepsPart.Length; i++)
        {
            stepsPart[i].SetActive(false);
        }

        STutoStepData step = steps[currentStep];
        // The "{0:00}/{1:00}" format pads both numbers, so step 1 of 9 shows as "STEP 01/09".
        labelStepShadow.text       = "STEP " + string.Format("{0:00}/{1:00}", (currentStep + 1), nbSteps);
        labelStep.text             = "<color=#FFAE00FF>STEP</color> " + string.Format("{0:00}/{1:00}", (currentStep + 1), nbSteps);
        labelMessage.text          = step.message;
        labelMessage.alignment     = step.centerMessage ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;

        // A zero width means no grid: the Continue button drives the step instead.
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
            // Both callbacks are set on each grid step because the handlers clear them after their
            // single call.
            grid.onGridSolved = OnGridSolved;
            grid.onGridReady  = OnGridReady;
        }

        // Content visibility
        for (int i = 0; i < stepsPart.Length; i++)
        {
            // The step asset's name selects the part to show; the loop stops at the first match.
            if(stepsPart[i].name == step.name)
            {
                stepsPart[i].SetActive(true);
                break;
            }
        }

        // When the fade-out finishes, the fader stops catching clicks and pause is enabled.
        fader.DOFade(0f, 1f).OnComplete(() =>
        {
            fader.raycastTarget = false;
            buttonPause.button.interactable = true;
        });
    }

    // -------------------------------------------------------------------------

    private void GoNextStep()
    {
        // Disabled first so pause cannot open while the fader is covering the screen.
        buttonPause.button.interactable = false;

        currentStep++;

        if (currentStep < nbSteps)
        {
            fader.raycastTarget = true;
            // The grid is destroyed and the next step built only once the screen is fully covered.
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

                // There is no first-completion guard here: every finish updates the achievement,
                // runs the completion hook and saves.
                Singleton<AchievementManager>.Get.UpdateAchievement("ACH_TUTO_EXPERT", 1f);
                PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;

                // Save stats and achievements
                SteamStatsAndAchievements.Get.OnTutoExpertComplete();
                PlayerManager.Save();

                ScreenManager.Open(typeof(ScreenTutorial).ToString());
            });
        }
    }

    // -------------------------------------------------------------------------
    // Other
    // -------------------------------------------------------------------------

    public void OnGridReady()
    {
        // A one-shot handler; clearing it keeps later ready reports from reselecting the cell.
        grid.onGridReady = null;

        buttonPause.button.interactable = true;

        grid.SelectCell(0);
    }

    // -------------------------------------------------------------------------

    public void OnGridSolved()
    {
        // Cleared at once so the advance is scheduled only once per solved grid.
        grid.onGridSolved = null;

        buttonPause.button.interactable = false;

        DOVirtual.DelayedCall(0.8f, () =>
        {
            Singleton<AudioManager>.Get.PlaySound(soundCheck);
        });

        // The checkmark fills between 0.3 s and 1.3 s after the solve with an InQuart ease, and
        // the next step begins 1 s later.
        grid.checkmark.DOFillAmount(1f, 1f).SetEase(Ease.InQuart).SetDelay(0.3f).OnComplete(() =>
        {
            DOVirtual.DelayedCall(1f, () =>
            {
                GoNextStep();
            });
        });
    }

}
