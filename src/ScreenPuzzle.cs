/*
 * Runs one puzzle session on screen. Open finds or creates the player's saved record for the
 * current puzzle and builds a working copy from it. It loads the grid from that copy, subscribes
 * to pause-panel buttons and input events, and waits for the grid to report that it is ready
 * before starting the timer. Cell clicks, undo/redo and pause actions update the buttons, the
 * tutorial hints and a four-step achievement sequence. Solving, suspending or giving up writes the
 * outcome back into the saved record and saves the profile. Solving can also chain straight into
 * the next puzzle through StartNextPuzzle without closing the screen.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenPuzzle : TScreen
{
    public AudioClip music;
    public AudioClip soundSuccess1;
    public AudioClip soundSuccess2;
    public GameGrid grid;
    public Preview preview;
    public Text puzzleIDShadow;
    public Text puzzleID;
    public Text puzzleSize;
    public Timer timer;
    public PButton buttonPause;
    public PButton buttonUndo;
    public PButton buttonRedo;

    /// <summary>
    /// Working copy of the saved record that feeds the grid's cells, undo history, hint flag, error
    /// count and time. It is set to null once the outcome is written back, so nothing may read it
    /// after a solve, suspend or give-up until a new one is built.
    /// </summary>
    PuzzleStatus puzzleStatusTemp;
    /// <summary>
    /// The record stored in the profile's puzzle list. It changes only on solve, suspend or
    /// give-up, so abandoned in-progress play never reaches it.
    /// </summary>
    PuzzleStatus puzzleStatusSaved;
    /// <summary>
    /// Music that was playing before this screen started its own track; Close plays it again.
    /// </summary>
    AudioClip previousMusic;
    /// <summary>
    /// Main colour captured in Open and restored in Close. It is also used as the fallback colour
    /// whenever the theme option is off.
    /// </summary>
    Color previousColor;
    /// <summary>
    /// Index into PuzzleManager.puzzles of the puzzle offered by Continue outside random mode, or
    /// -1 when none is offered.
    /// </summary>
    int indexNextPuzzle;
    /// <summary>
    /// Set only by non-primary mouse clicks that leave a cell crossed. Together with isMarksUsed it
    /// blocks the random-mode "no X" achievements.
    /// </summary>
    bool isCrossUsed;
    bool isMarksUsed;
    /// <summary>
    /// True once the player confirms a restart. It blocks the random-mode "no X" achievements for
    /// the rest of this puzzle, and StartNextPuzzle clears it.
    /// </summary>
    bool puzzleRestarted;
    /// <summary>
    /// Local toggle for the Help button only. It starts true and is independent of the profile's
    /// hintsEnabled, which Open and OnClosePause apply instead.
    /// </summary>
    bool numbersLighted = true;
    /// <summary>
    /// Number of cell clicks counted while the tutorial messages are still pending;
    /// UpdateExplanations uses it to switch or hide the message.
    /// </summary>
    int nbCellsClicked;
    /// <summary>
    /// Progress through the "caught" achievement sequence; CheckAchievementCaught moves it from 0
    /// to 4 one step at a time.
    /// </summary>
    int achievementCaughtStep;

    public void Awake()
    {
    }

    public override void Open()
    {
        // Cleared first so a restart left over from a previous session cannot block this puzzle's
        // achievements.
        puzzleRestarted = false;

        base.Open();

        Singleton<ParticlesManager>.Get.Enable(false);

        previousColor = Singleton<ColorManager>.Get.mainColor;

        // Stays disabled until OnGridReady. Because OnClickPause and OnClickAwards check this
        // flag, focus loss, overlay or Start presses during the grid's intro are ignored.
        buttonPause.button.interactable = false;

        if (music)
        {
            previousMusic = Singleton<AudioManager>.Get.musicAudioSource.clip;
            Singleton<AudioManager>.Get.PlayMusic(music);
        }

        // The shadow label gets plain text, while the main label wraps "PUZZLE" in a rich-text
        // colour tag. Both show width x height, for example "PUZZLE 10 x 15".
        puzzleIDShadow.text = "PUZZLE " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;
        puzzleID.text = "<color=#FFAE00FF>PUZZLE</color> " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;

        // Looks up an existing record by puzzle id. On a first visit a fresh record is added to
        // the profile, so every later write has a target.
        puzzleStatusSaved = PlayerManager.profile.puzzles.Find(s => s.id == PuzzleManager.currentSPuzzle.id);
        if (puzzleStatusSaved == null)
        {
            puzzleStatusSaved = new PuzzleStatus(PuzzleManager.currentSPuzzle.id);
            PlayerManager.profile.puzzles.Add(puzzleStatusSaved);
        }
        puzzleStatusTemp = new PuzzleStatus(puzzleStatusSaved);

        // Fading the preview image and frame with zero duration hides them immediately.
        preview.Init(PuzzleManager.currentSPuzzle);
        preview.image.DOFade(0f, 0f);
        preview.frame.DOFade(0f, 0f);

        grid.gameObject.SetActive(true);
        // The grid is built from the working copy, not the saved record, so moves made here are
        // not kept unless the session is suspended or solved.
        grid.Init(PuzzleManager.currentSPuzzle, OnClickCell);
        grid.SetCellsState(puzzleStatusTemp.grid);
        grid.SetUndoManager(puzzleStatusTemp.undoManager);
        grid.hintsUsed = puzzleStatusTemp.hintsUsed;
        grid.nbErrors = puzzleStatusTemp.nbErrors;
        grid.InitCheckFlags();
        grid.CheckGrid();
        // Callbacks are assigned after CheckGrid, so the check that runs during loading cannot
        // fire OnGridSolved.
        grid.onGridSolved = OnGridSolved;
        grid.onGridReady = OnGridReady;
        grid.onGridUndo = OnGridUndo;
        grid.onGridRedo = OnGridRedo;

        achievementCaughtStep = 0;
        // Step 0 of the caught sequence, taken only if the resumed record has no hints recorded.
        // This runs before the profile's hint options are folded into hintsUsed at the next block.
        if (!grid.hintsUsed) CheckAchievementCaught(0);

        puzzleSize.text = PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.tag : "";
        Singleton<ColorManager>.Get.SetMainColor(PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.backgroundColor : previousColor);
        grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
        grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
        buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        // Any enabled assist option (theme, hints, faded numbers, undo) marks the attempt as
        // assisted. The flag is only ever switched on here, never cleared.
        if (!grid.hintsUsed) grid.hintsUsed = PlayerManager.profile.themeShown || PlayerManager.profile.hintsEnabled || PlayerManager.profile.numbersEnabled || PlayerManager.profile.undoEnabled;

        timer.time = puzzleStatusTemp.time;
        // The time display is on unless the "ShowTime" preference has been set to 0; the default
        // is 1.
        timer.text.enabled = PlayerPrefs.GetInt("ShowTime", 1) > 0;

        isCrossUsed = false;
        isMarksUsed = false;
        buttonUndo.button.interactable = false;
        buttonRedo.button.interactable = false;

        // Each Open adds listeners again, so Close must remove them once per Open. Otherwise the
        // pause-panel buttons would run these handlers several times.
        PanelPause.Get.buttonResume.onClick.AddListener(OnClosePause);
        PanelPause.Get.buttonRestart.onClick.AddListener(OnClickRestart);
        PanelPause.Get.buttonSuspend.onClick.AddListener(OnClickSuspend);
        PanelPause.Get.buttonGiveUp.onClick.AddListener(OnClickGiveUp);

        Singleton<UIController>.Get.onPressStart += OnPressStart;
        Singleton<UIController>.Get.onPressEscape += OnPressStart;
        SteamBridge.Get.onSteamOverlay += OnSteamOverlay;
    }

    /// <summary>
    /// Undoes Open's subscriptions and restores the music and colour it captured. Every exit path
    /// calls it before opening another screen.
    /// </summary>
    public override void Close()
    {
        SteamBridge.Get.onSteamOverlay -= OnSteamOverlay;
        Singleton<UIController>.Get.onPressStart -= OnPressStart;
        Singleton<UIController>.Get.onPressEscape -= OnPressStart;
        Singleton<AudioManager>.Get.PlayMusic(previousMusic);
        Singleton<ColorManager>.Get.SetMainColor(previousColor);

        PanelPause.Get.buttonResume.onClick.RemoveListener(OnClosePause);
        PanelPause.Get.buttonRestart.onClick.RemoveListener(OnClickRestart);
        PanelPause.Get.buttonSuspend.onClick.RemoveListener(OnClickSuspend);
        PanelPause.Get.buttonGiveUp.onClick.RemoveListener(OnClickGiveUp);

        base.Close();
    }

    /// <summary>
    /// Opens the pause panel when the overlay appears, unless it is already showing. OnClickPause
    /// itself refuses when the pause button is disabled.
    /// </summary>
    public void OnSteamOverlay(bool show)
    {
        if (show)
        {
            if (!PanelPause.Get.gameObject.activeSelf)
            {
                OnClickPause();
            }
        }
    }

    /// <summary>
    /// Re-applies the profile's assist options to the label, colour, grid numbers and undo/redo
    /// buttons without touching hintsUsed.
    /// </summary>
    public void OnUpdateHints()
    {
        puzzleSize.text = PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.tag : "";
        Singleton<ColorManager>.Get.SetMainColor(PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.backgroundColor : previousColor);
        grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
        grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
        buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
    }

    /// <summary>
    /// Losing application focus pauses the game in the same way as the overlay does.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            if (!PanelPause.Get.gameObject.activeSelf)
            {
                OnClickPause();
            }
        }
    }

    /// <summary>
    /// Both Start and Escape are routed here by Open's subscriptions.
    /// </summary>
    public void OnPressStart()
    {
        OnClickPause();
    }

    /// <summary>
    /// Called from OnGridReady until the profile's explanationsDone flag is set, which happens on
    /// the first solve. It resets the click counter and shows the blue-number message if hints are
    /// on, otherwise the faded-number message if that option is on.
    /// </summary>
    void InitExplanations()
    {
        if (!PlayerManager.profile.explanationsDone)
        {
            nbCellsClicked = 0;
            if (PlayerManager.profile.hintsEnabled)
            {
                grid.ShowMessage("The rows and columns with blue numbers are those in which it is possible to deduce that there is at least one square to fill in or to mark with a cross.");
            }
            else if (PlayerManager.profile.numbersEnabled)
            {
                grid.ShowMessage("When a number is faded down it means that the corresponding group of squares is filled in with a cross at each end.");
            }
        }
    }

    /// <summary>
    /// With both options on, click 7 swaps to the faded-number message and click 14 hides it. With
    /// only one option on, click 7 hides the message. With neither on, nothing changes.
    /// </summary>
    void UpdateExplanations()
    {
        if (!PlayerManager.profile.explanationsDone)
        {
            nbCellsClicked++;
            if (PlayerManager.profile.hintsEnabled && PlayerManager.profile.numbersEnabled)
            {
                if (nbCellsClicked == 7)
                {
                    grid.ShowMessage("When a number is faded down it means that the corresponding group of squares is filled in with a cross at each end.");
                }
                else if (nbCellsClicked == 14)
                {
                    grid.HideMessage();
                }
            }
            else if (PlayerManager.profile.hintsEnabled || PlayerManager.profile.numbersEnabled)
            {
                if (nbCellsClicked == 7)
                {
                    grid.HideMessage();
                }
            }
        }
    }

    /// <summary>
    /// Callback the grid receives in Init for each cell click. The mouseButton value is 0 for the
    /// primary button.
    /// </summary>
    public void OnClickCell(GameCell cell, int mouseButton)
    {
        UpdateExplanations();
        // Only acts when the caught sequence is already at step 3, so the first click after that
        // step completes the achievement.
        CheckAchievementCaught(3);

        // Only non-primary clicks are checked. The cell's state at callback time decides which
        // flag is raised, and neither flag is cleared again until a restart or the next puzzle.
        if (mouseButton != 0)
        {
            if (cell.state == CellState.Crossed)
            {
                isCrossUsed = true;
            }
            if (cell.state == CellState.Marked)
            {
                isMarksUsed = true;
            }
        }

        // Undo/redo availability is read from the grid's undo manager after every click so the
        // buttons follow the history.
        buttonUndo.button.interactable = grid.undoManager.CanUndo;
        buttonRedo.button.interactable = grid.undoManager.CanRedo;
    }

    public void OnGridReady()
    {
        // Clearing the callback makes the start-up work below run once per grid build.
        grid.onGridReady = null;
        timer.run = true;
        buttonPause.button.interactable = true;
        buttonUndo.button.interactable = grid.undoManager.CanUndo;
        buttonRedo.button.interactable = grid.undoManager.CanRedo;
        // Selects the first cell so keyboard or pad navigation has a starting point.
        grid.SelectCell(0);
        InitExplanations();
    }

    /// <summary>
    /// Cleared callbacks and disabled buttons stop a second solve handling and block pause or undo
    /// during the result animation.
    /// </summary>
    public void OnGridSolved()
    {
        Singleton<AudioManager>.Get.StopMusic();
        Singleton<AudioManager>.Get.PlaySound(soundSuccess1);
        grid.HideMessage();
        // The first solve ends the tutorial messages for all later puzzles.
        PlayerManager.profile.explanationsDone = true;
        grid.onGridSolved = null;
        buttonPause.button.interactable = false;
        buttonUndo.button.interactable = false;
        buttonRedo.button.interactable = false;
        timer.run = false;
        // Awards are computed before SavePuzzle, which reads grid.nbAwards.
        grid.CheckAwards();
        SavePuzzle();
        // Decides whether the grid offers a Continue button, based on whether a next puzzle
        // exists.
        CheckNextPuzzle();
        Singleton<KonamiCodeManager>.Get.CheckKonamiCode();

        grid.HideNumbers();
        grid.HideStrips();
        grid.HideLines();
        grid.HideCrosses();
        grid.HideCellsFrame();
        grid.MoveCenter();
        // The second success sound plays 2.5 seconds after the first, while the grid runs its hide
        // and centring animations.
        DOVirtual.DelayedCall(2.5f, delegate
        {
            Singleton<AudioManager>.Get.PlaySound(soundSuccess2);
        });
    }

    /// <summary>
    /// Writes the solve result to the saved record. For puzzles whose author field equals the fixed
    /// name checked below, it also updates achievements and platform stats. First-time-solve
    /// achievements depend on puzzleStatusTemp.resolved, so they must be read before that field is
    /// cleared further down.
    /// </summary>
    void SavePuzzle()
    {
        if (PuzzleManager.currentSPuzzle.author == "Elrelor")
        {
            if (!puzzleStatusTemp.resolved)
            {
                SteamStatsAndAchievements.Get.OnFirstPuzzleComplete();
                Singleton<AchievementManager>.Get.UpdateAchievement("ACH_FIRST_PUZZLE", 1f);
                PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;

                // Puzzle ids are parsed as integers, and the range picks the achievement. For
                // example, id "0042" gives 42, which is above 15 and at most 50, so it counts
                // towards ACH_SOLVE_ALL_10X10. Ids above 165 update none of them.
                if (int.Parse(puzzleStatusTemp.id) <= 15)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_ALL_5X5", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzles5x5 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_ALL_5X5");
                }
                else if (int.Parse(puzzleStatusTemp.id) <= 50)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_ALL_10X10", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzles10x10 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_ALL_10X10");
                }
                else if (int.Parse(puzzleStatusTemp.id) <= 85)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_ALL_15X15", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzles15x15 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_ALL_15X15");
                }
                else if (int.Parse(puzzleStatusTemp.id) <= 120)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_ALL_20X20", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzles20x20 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_ALL_20X20");
                }
                else if (int.Parse(puzzleStatusTemp.id) <= 150)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_ALL_25X25", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzles25x25 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_ALL_25X25");
                }
                else if (int.Parse(puzzleStatusTemp.id) <= 165)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_UNWRAPPED", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumPuzzlesBonus = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_UNWRAPPED");
                }
                
                // Counts solved records with four-character ids, which the puzzle id itself may be
                // one of. The check passes only when that count equals exactly 139 (139 + 10 + 1 =
                // 150), so it fires on the solve that reaches that count.
                var puzzleList = PlayerManager.profile.puzzles.FindAll(s => s.resolved && s.id.Length == 4);
                if (puzzleList.Count + 10 + 1 == 150)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_UNLOCK_150_PUZZLES", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.OnUnlock150PuzzlesComplete();
                }
            }

            // These checks run on every solve of a matching puzzle in random mode, even one
            // already solved. They need width 5 or 10, no crosses or marks from non-primary
            // clicks, no assists and no restart.
            if (Main.Get.randomMode)
            {
                if (PuzzleManager.currentSPuzzle.width == 5 && !isCrossUsed && !isMarksUsed && !grid.hintsUsed && !puzzleRestarted)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_5X5_WITH_NO_X", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumNoXPuzzles5x5 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_5X5_WITH_NO_X");
                }
                else if (PuzzleManager.currentSPuzzle.width == 10 && !isCrossUsed && !isMarksUsed && !grid.hintsUsed && !puzzleRestarted)
                {
                    Singleton<AchievementManager>.Get.UpdateAchievement("ACH_SOLVE_10X10_WITH_NO_X", 1f);
                    PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
                    SteamStatsAndAchievements.Get.NumNoXPuzzles10x10 = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_SOLVE_10X10_WITH_NO_X");
                }
            }
        }

        // A best time of 0 means no time has been recorded, so the first solve always sets it.
        // After that, only a strictly faster time replaces it.
        if (puzzleStatusSaved.bestTime == 0 || timer.time < puzzleStatusSaved.bestTime)
        {
            puzzleStatusSaved.bestTime = timer.time;
        }
        if (grid.nbAwards > puzzleStatusSaved.nbAwards)
        {
            puzzleStatusSaved.nbAwards = grid.nbAwards;
        }
        // Clears the in-progress fields so the next visit starts an empty grid. It also resets
        // hintsUsed and nbErrors for a fresh attempt.
        puzzleStatusSaved.time = 0;
        puzzleStatusSaved.resolved = true;
        puzzleStatusSaved.grid = null;
        puzzleStatusSaved.undoManager = null;
        puzzleStatusSaved.hintsUsed = false;
        puzzleStatusSaved.nbErrors = 0;
        puzzleStatusTemp = null;

        if (PuzzleManager.currentSPuzzle.author == "Elrelor")
        {
            var nbAwards = 0;
            // Award totals are summed again over all solved four-character-id records. The same
            // total is passed to all four award-count achievements, and the stat takes its value
            // from the last one.
            var puzzleList = PlayerManager.profile.puzzles.FindAll(s => s.resolved && s.id.Length == 4);
            for (int i = 0; i < puzzleList.Count; i++)
            {
                nbAwards += puzzleList[i].nbAwards;
            }
            Singleton<AchievementManager>.Get.SetAchievement("ACH_EARN_150_AWARDS", nbAwards);
            Singleton<AchievementManager>.Get.SetAchievement("ACH_EARN_300_AWARDS", nbAwards);
            Singleton<AchievementManager>.Get.SetAchievement("ACH_EARN_450_AWARDS", nbAwards);
            Singleton<AchievementManager>.Get.SetAchievement("ACH_EARN_465_AWARDS", nbAwards);
            PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
            SteamStatsAndAchievements.Get.NumAwards = (int)Singleton<AchievementManager>.Get.GetAchievementValue("ACH_EARN_465_AWARDS");
        }
        PlayerManager.Save();
    }

    public void OnGoGreenlight()
    {
        Application.OpenURL("http://steamcommunity.com/sharedfiles/filedetails/?id=784619268");
    }

    /// <summary>
    /// The grid reports completion through onGridUndo and onGridRedo, which refresh the buttons.
    /// </summary>
    public void OnClickUndo()
    {
        grid.Undo();
    }

    public void OnGridUndo()
    {
        buttonUndo.button.interactable = grid.undoManager.CanUndo;
        buttonRedo.button.interactable = grid.undoManager.CanRedo;
    }

    public void OnClickRedo()
    {
        grid.Redo();
    }

    public void OnGridRedo()
    {
        buttonUndo.button.interactable = grid.undoManager.CanUndo;
        buttonRedo.button.interactable = grid.undoManager.CanRedo;
    }

    /// <summary>
    /// Toggles number lighting from the local flag rather than the profile option, so OnClosePause
    /// or StartNextPuzzle re-apply the profile setting afterwards.
    /// </summary>
    public void OnClickHelp()
    {
        numbersLighted = !numbersLighted;
        grid.SetNumbersLighted(numbersLighted);
    }

    /// <summary>
    /// Uses the pause button's state as a guard, so the awards panel can only open while the puzzle
    /// is in play. Cell input and the timer stop, and the grid is hidden while the panel is shown.
    /// </summary>
    public void OnClickAwards()
    {
        if (buttonPause.button.interactable)
        {
            GameCell.interactive = false;

            timer.run = false;
            grid.gameObject.SetActive(false);

            PanelAwards.Get.buttonClose.onClick.AddListener(OnCloseAwards);
            PanelAwards.Get.Open();
        }
    }

    /// <summary>
    /// Removes its own listener so the next OnClickAwards can add it again without duplicates.
    /// Input and the timer come back 0.15 seconds later.
    /// </summary>
    public void OnCloseAwards()
    {
        PanelAwards.Get.buttonClose.onClick.RemoveListener(OnCloseAwards);

        grid.gameObject.SetActive(true);
        DOVirtual.DelayedCall(0.15f, delegate
        {
            GameCell.interactive = true;
            timer.run = true;
        });
    }

    public void OnClickPause()
    {
        if (buttonPause.button.interactable)
        {
            GameCell.interactive = false;
            
            timer.run = false;
            grid.gameObject.SetActive(false);

            PanelPause.Get.Open();
        }
    }

    /// <summary>
    /// Advances only when called with the current step number, so calls out of order are ignored.
    /// Calls in order 0 at open, 1 when closing pause with assists turned on for the first time, 2
    /// when closing pause with every assist off, and then 3 on the next cell click reach 4 and
    /// unlock ACH_CAUGHT. The step is not reset on restart.
    /// </summary>
    public void CheckAchievementCaught(int step)
    {
        if (achievementCaughtStep == step)
        {
            achievementCaughtStep++;
            if (achievementCaughtStep == 4)
            {
                SteamStatsAndAchievements.Get.OnCaughtComplete();
                Singleton<AchievementManager>.Get.UpdateAchievement("ACH_CAUGHT", 1f);
                PlayerManager.profile.achievements = Singleton<AchievementManager>.Get.achievementsProgress;
            }
        }
    }

    /// <summary>
    /// Re-reads the profile options, which may have changed in the pause panel, and applies them
    /// before input resumes.
    /// </summary>
    public void OnClosePause()
    {
        grid.gameObject.SetActive(true);

        puzzleSize.text = PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.tag : "";
        Singleton<ColorManager>.Get.SetMainColor(PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.backgroundColor : previousColor);
        grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
        grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
        buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        // The first closing with any assist enabled marks the attempt as assisted and is step 1 of
        // the caught sequence. Closing later with every assist off is step 2.
        if (!grid.hintsUsed)
        {
            grid.hintsUsed = PlayerManager.profile.themeShown || PlayerManager.profile.hintsEnabled || PlayerManager.profile.numbersEnabled || PlayerManager.profile.undoEnabled;
            if (grid.hintsUsed) CheckAchievementCaught(1);
        }
        else if (!PlayerManager.profile.themeShown && !PlayerManager.profile.hintsEnabled && !PlayerManager.profile.numbersEnabled && !PlayerManager.profile.undoEnabled)
        {
            CheckAchievementCaught(2);
        }

        // Smart slide defaults to off unless the "SmartSlide" preference is positive.
        GameCell.smartSlide = PlayerPrefs.GetInt("SmartSlide", 0) > 0;
        timer.text.enabled = PlayerPrefs.GetInt("ShowTime", 1) > 0;

        DOVirtual.DelayedCall(0.15f, delegate
        {
            GameCell.interactive = true;
            timer.run = true;
        });
    }

    /// <summary>
    /// Navigation on the pause panel is switched off while the confirmation is shown.
    /// OnCloseMessage turns it back on if the player answers NO.
    /// </summary>
    public void OnClickRestart()
    {
        PanelPause.Get.navGroup.SetNavigation(false);
        PanelMessage.Get.Open("Are you sure you want to restart the puzzle?\n\n", "Restart puzzle", "YES", "NO", OnConfirmRestart, OnCloseMessage, false);
    }

    /// <summary>
    /// Rebuilds the grid from the reset working copy and uses the same sequence as Open. The
    /// callbacks are assigned again because OnGridReady cleared its own. Unlike Open, hintsUsed
    /// here comes only from the current profile options.
    /// </summary>
    public void OnConfirmRestart()
    {
        puzzleRestarted = true;
        PanelPause.Get.Close();

        grid.Destroy();
        buttonPause.button.interactable = false;

        // Reset acts on the working copy only, so the saved record keeps any suspended progress
        // until a later suspend, solve or give-up.
        puzzleStatusTemp.Reset();

        preview.Init(PuzzleManager.currentSPuzzle);
        preview.image.DOFade(0f, 0f);
        preview.frame.DOFade(0f, 0f);

        grid.gameObject.SetActive(true);
        grid.Init(PuzzleManager.currentSPuzzle, OnClickCell);
        grid.SetCellsState(puzzleStatusTemp.grid);
        grid.SetUndoManager(puzzleStatusTemp.undoManager);
        grid.hintsUsed = puzzleStatusTemp.hintsUsed;
        grid.nbErrors = puzzleStatusTemp.nbErrors;
        grid.InitCheckFlags();
        grid.CheckGrid();
        grid.onGridSolved = OnGridSolved;
        grid.onGridReady = OnGridReady;
        grid.onGridUndo = OnGridUndo;
        grid.onGridRedo = OnGridRedo;

        puzzleSize.text = PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.tag : "";
        Singleton<ColorManager>.Get.SetMainColor(PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.backgroundColor : previousColor);
        grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
        grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
        buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        grid.hintsUsed = PlayerManager.profile.themeShown || PlayerManager.profile.hintsEnabled || PlayerManager.profile.numbersEnabled || PlayerManager.profile.undoEnabled;

        timer.time = puzzleStatusTemp.time;

        isCrossUsed = false;
        isMarksUsed = false;
        buttonUndo.button.interactable = false;
        buttonRedo.button.interactable = false;
    }

    public void OnClickSuspend()
    {
        PanelPause.Get.navGroup.SetNavigation(false);
        PanelMessage.Get.Open("Are you sure you want to suspend the puzzle?\n\nThe progress will be saved.", "Suspend puzzle", "YES", "NO", OnConfirmSuspend, OnCloseMessage, false);
    }

    /// <summary>
    /// Copies time, cell states, the undo manager, the hint flag and errors from the grid into the
    /// saved record, then saves. Close runs before the levels screen opens, so listeners are
    /// released.
    /// </summary>
    public void OnConfirmSuspend()
    {
        PanelPause.Get.Close();

        puzzleStatusSaved.time = timer.time;
        puzzleStatusSaved.grid = grid.GetCellsState();
        puzzleStatusSaved.undoManager = grid.undoManager;
        puzzleStatusSaved.hintsUsed = grid.hintsUsed;
        puzzleStatusSaved.nbErrors = grid.nbErrors;
        puzzleStatusTemp = null;
        PlayerManager.Save();

        grid.Destroy();
        preview.Destroy();
        Close();

        // The levels screen is told which puzzle was last played.
        ScreenLevels.lastPuzzlePlayedId = PuzzleManager.currentSPuzzle.id;
        ScreenManager.Open("ScreenLevels");
    }

    public void OnClickGiveUp()
    {
        PanelPause.Get.navGroup.SetNavigation(false);
        PanelMessage.Get.Open("Are you sure you want to quit the puzzle?\n\nThe progress will be lost.", "Quit puzzle", "YES", "NO", OnConfirmGiveUp, OnCloseMessage, false);
    }

    /// <summary>
    /// Discards the cells, time and undo history but keeps hintsUsed and nbErrors in the saved
    /// record.
    /// </summary>
    public void OnConfirmGiveUp()
    {
        PanelPause.Get.Close();

        puzzleStatusSaved.time = 0;
        puzzleStatusSaved.grid = null;
        puzzleStatusSaved.undoManager = null;
        puzzleStatusSaved.hintsUsed = grid.hintsUsed;
        puzzleStatusSaved.nbErrors = grid.nbErrors;
        puzzleStatusTemp = null;
        PlayerManager.Save();

        grid.Destroy();
        preview.Destroy();
        Close();

        // Both branches return to the levels screen with the last puzzle id. In random mode that
        // screen is also asked to shuffle at once.
        if (!Main.Get.randomMode)
        {
            ScreenLevels.lastPuzzlePlayedId = PuzzleManager.currentSPuzzle.id;
            ScreenManager.Open("ScreenLevels");
        }
        else
        {
            ScreenLevels.lastPuzzlePlayedId = PuzzleManager.currentSPuzzle.id;
            ScreenManager.Open("ScreenLevels");
            ScreenManager.GetScreen<ScreenLevels>().OnClickShuffle();
        }
    }

    /// <summary>
    /// NO callback for all three confirmations. It returns navigation to the pause panel and
    /// reselects the panel's previously selected control.
    /// </summary>
    public void OnCloseMessage()
    {
        PanelPause.Get.navGroup.SetNavigation(true);
        PanelPause.Get.navGroup.selected.Select();
    }

    /// <summary>
    /// Leaves without writing anything to the saved record and without saving the profile.
    /// </summary>
    public void OnClickBack()
    {
        grid.Destroy();
        preview.Destroy();
        Close();

        if (!Main.Get.randomMode)
        {
            ScreenLevels.lastPuzzlePlayedId = PuzzleManager.currentSPuzzle.id;
            ScreenManager.Open("ScreenLevels");
        }
        else
        {
            ScreenLevels.lastPuzzlePlayedId = PuzzleManager.currentSPuzzle.id;
            ScreenManager.Open("ScreenLevels");
            ScreenManager.GetScreen<ScreenLevels>().OnClickShuffle();
        }
    }

    /// <summary>
    /// Outside random mode, the next puzzle is the one after the current one in
    /// PuzzleManager.puzzles. For example, the puzzle at index 9 offers index 10 if that index
    /// exists. When bonus levels are locked and that next id is listed in bonusPuzzlesId, nothing
    /// is offered. In random mode, Continue is shown only if the refreshed shuffle pool is not
    /// empty.
    /// </summary>
    public void CheckNextPuzzle()
    {
        if (!Main.Get.randomMode)
        {
            indexNextPuzzle = -1;
            grid.showButtonContinue = false;

            // IndexOf returns -1 when the current puzzle is not in the array, so index becomes 0
            // and the first puzzle is the candidate.
            int index = PuzzleManager.puzzles.ToList().IndexOf(PuzzleManager.currentSPuzzle) + 1;
            if (index < PuzzleManager.puzzles.Length)
            {
                if (PlayerManager.profile.bonusLevelsUnlocked)
                {
                    indexNextPuzzle = index;
                    grid.showButtonContinue = true;
                }
                else if (!System.Array.Exists(Main.Get.bonusPuzzlesId, delegate (string id) { return id == PuzzleManager.puzzles[index].id; }))
                {
                    indexNextPuzzle = index;
                    grid.showButtonContinue = true;
                }
            }
        }
        else
        {
            UpdateShufflePuzzles();
            grid.showButtonContinue = PuzzleManager.shufflePuzzles.Count > 0;
        }
    }

    /// <summary>
    /// Continue in random mode draws a puzzle from PuzzleManager. The "RandomSolvedPuzzle"
    /// preference says whether solved puzzles may be picked.
    /// </summary>
    public void OnClickContinue()
    {
        if (!Main.Get.randomMode)
        {
            if (indexNextPuzzle != -1)
            {
                PuzzleManager.currentSPuzzle = PuzzleManager.puzzles[indexNextPuzzle];
                StartNextPuzzle();
            }
        }
        else
        {
            PuzzleManager.currentSPuzzle = PuzzleManager.PickPuzzle(PlayerPrefs.GetInt("RandomSolvedPuzzle", 0) > 0);
            StartNextPuzzle();
        }
    }

    void UpdateShufflePuzzles()
    {
        // The size range defaults to 5 through 25, and solved puzzles are excluded unless the
        // preference is positive.
        int min = PlayerPrefs.GetInt("RandomSizeMin", 5);
        int max = PlayerPrefs.GetInt("RandomSizeMax", 25);
        bool solvedPuzzles = PlayerPrefs.GetInt("RandomSolvedPuzzle", 0) > 0;
        PuzzleManager.UpdateShufflePuzzles(min, max, solvedPuzzles);
    }

    /// <summary>
    /// Reloads the screen for a new current puzzle without Close and Open, so the listeners and the
    /// colour and music captured in Open stay in place. The caught-sequence step is not reset here.
    /// </summary>
    public void StartNextPuzzle()
    {
        puzzleRestarted = false;

        if (!Main.Get.randomMode)
        {
            Singleton<ColorManager>.Get.SetMainColor(PuzzleManager.currentSPuzzle.backgroundColor);
        }
        else
        {
            if (PlayerManager.profile.themeShown)
                Singleton<ColorManager>.Get.SetMainColor(PuzzleManager.currentSPuzzle.backgroundColor);
        }

        if (music)
            Singleton<AudioManager>.Get.PlayMusic(music);

        puzzleIDShadow.text = "PUZZLE " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;
        puzzleID.text = "<color=#FFAE00FF>PUZZLE</color> " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;

        puzzleStatusSaved = PlayerManager.profile.puzzles.Find(s => s.id == PuzzleManager.currentSPuzzle.id);
        if (puzzleStatusSaved == null)
        {
            puzzleStatusSaved = new PuzzleStatus(PuzzleManager.currentSPuzzle.id);
            PlayerManager.profile.puzzles.Add(puzzleStatusSaved);
        }
        // A fresh working copy is built from the new puzzle's saved record, replacing the one
        // SavePuzzle cleared.
        puzzleStatusTemp = new PuzzleStatus(puzzleStatusSaved);

        // The old grid is destroyed before Init builds the new one, and the pause button waits for
        // OnGridReady again.
        grid.Destroy();
        buttonPause.button.interactable = false;

        preview.Init(PuzzleManager.currentSPuzzle);
        preview.image.DOFade(0f, 0f);
        preview.frame.DOFade(0f, 0f);

        grid.gameObject.SetActive(true);
        grid.Init(PuzzleManager.currentSPuzzle, OnClickCell);
        grid.SetCellsState(puzzleStatusTemp.grid);
        grid.SetUndoManager(puzzleStatusTemp.undoManager);
        grid.hintsUsed = puzzleStatusTemp.hintsUsed;
        grid.nbErrors = puzzleStatusTemp.nbErrors;
        grid.InitCheckFlags();
        grid.CheckGrid();
        grid.onGridSolved = OnGridSolved;
        grid.onGridReady = OnGridReady;
        grid.onGridUndo = OnGridUndo;
        grid.onGridRedo = OnGridRedo;

        puzzleSize.text = PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.tag : "";
        // This overrides the colour set at the start of the method; with the theme off, the colour
        // captured in Open is restored.
        Singleton<ColorManager>.Get.SetMainColor(PlayerManager.profile.themeShown ? PuzzleManager.currentSPuzzle.backgroundColor : previousColor);
        grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
        grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
        buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
        if (!grid.hintsUsed)
            grid.hintsUsed = PlayerManager.profile.themeShown || PlayerManager.profile.hintsEnabled || PlayerManager.profile.numbersEnabled || PlayerManager.profile.undoEnabled;

        timer.time = puzzleStatusTemp.time;

        isCrossUsed = false;
        isMarksUsed = false;
        buttonUndo.button.interactable = false;
        buttonRedo.button.interactable = false;
    }

    /// <summary>
    /// Hands solving to the grid. Solve completion reaches OnGridSolved only while that callback is
    /// still assigned.
    /// </summary>
    public void SolvePuzzle()
    {
        grid.Solve();
    }
}
