/*
 * Runs a test play of PuzzleManager.currentPuzzle and then returns to the edit panel. Open builds
 * a fresh SPuzzleData and swaps in this panel's music and background color, saving the old ones.
 * It also sets up the grid, hooks the grid callbacks, and subscribes to the pause-panel buttons
 * and to UIController start/escape. OnClickBack reverses those subscriptions and restores the
 * music and color, so each Open is meant to be paired with it. Grid callbacks drive the timer and
 * decide when the pause, undo and redo buttons can be pressed; pause, restart and quit go through
 * the shared PanelPause and PanelMessage singletons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PanelTest : MonoBehaviour 
{
	public PanelEdit panelEdit;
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
	/// Music and main color in effect before Open, restored by OnClickBack; previousMusic is only
	/// captured when this panel has music of its own.
	/// </summary>
	private AudioClip previousMusic;
	private Color previousColor;
	/// <summary>
	/// Flipped by OnClickHelp; it is not kept in step with profile.hintsEnabled, which Open and
	/// OnClosePause apply to the grid directly.
	/// </summary>
	private bool numbersLighted = true;

	public void Awake()
	{
	}

	public void Open()
	{
		// Pause stays disabled until OnGridReady, and OnClickPause checks this flag, so pausing
		// cannot happen during grid setup.
		buttonPause.button.interactable = false;

		if (music)
		{
			previousMusic = Singleton<AudioManager>.Get.musicAudioSource.clip;
			Singleton<AudioManager>.Get.PlayMusic(music);
		}

		preview.Init(PuzzleManager.currentPuzzle);
		// Zero-duration fades hide the preview at once; OnGridSolved fades the image back in.
		preview.image.DOFade(0f, 0f);
		preview.frame.DOFade(0f, 0f);
		
		// Play state lives in an SPuzzleData built from the edited PuzzleData; OnConfirmRestart
		// reuses this same object.
		PuzzleManager.currentSPuzzle = new SPuzzleData();
		PuzzleManager.currentSPuzzle.Init(PuzzleManager.currentPuzzle);

		previousColor = Singleton<ColorManager>.Get.mainColor;
		Singleton<ColorManager>.Get.SetMainColor(PuzzleManager.currentSPuzzle.backgroundColor);

		puzzleIDShadow.text = "PUZZLE " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;
		puzzleID.text = "<color=#FFAE00FF>PUZZLE</color> " + PuzzleManager.currentSPuzzle.width + " x " + PuzzleManager.currentSPuzzle.height;
		puzzleSize.text = PuzzleManager.currentSPuzzle.tag;

		grid.gameObject.SetActive(true);
		
		grid.Init(PuzzleManager.currentSPuzzle, OnClickCell);
		grid.SetUndoManager(null);
		grid.InitCheckFlags();
		grid.CheckGrid();
		// Callbacks are assigned, not added, so they replace whatever handlers the grid held
		// before.
		grid.onGridSolved = OnGridSolved;
		grid.onGridReady = OnGridReady;
		grid.onGridUndo = OnGridUndo;
		grid.onGridRedo = OnGridRedo;
		grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
		grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);
		grid.showButtonContinue = false;

		timer.time = 0f;
		// ShowTime defaults to 1, so the timer text shows unless the pref is 0 or less.
		timer.text.enabled = PlayerPrefs.GetInt("ShowTime", 1) > 0;

		buttonUndo.button.interactable = false;
		buttonRedo.button.interactable = false;
		buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
		buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);

		// These listeners are removed in OnClickBack; a second Open without going back would
		// register them twice.
		PanelPause.Get.buttonResume.onClick.AddListener(OnClosePause);
		PanelPause.Get.buttonRestart.interactable = !Main.Get.randomMode;
		PanelPause.Get.buttonRestart.onClick.AddListener(OnClickRestart);
		PanelPause.Get.buttonSuspend.interactable = false;
		PanelPause.Get.buttonGiveUp.onClick.AddListener(OnClickQuit);

		// Both start and escape route to the pause logic through OnPressStart.
		Singleton<UIController>.Get.onPressStart += OnPressStart;
		Singleton<UIController>.Get.onPressEscape += OnPressStart;
	}

	public void OnClickHelp()
	{
		numbersLighted = !numbersLighted;
		grid.SetNumbersLighted(numbersLighted);
	}

	public void OnClickBack()
	{
		Singleton<UIController>.Get.onPressStart -= OnPressStart;
		Singleton<UIController>.Get.onPressEscape -= OnPressStart;

		Singleton<AudioManager>.Get.PlayMusic(previousMusic);
		Singleton<ColorManager>.Get.SetMainColor(previousColor);

		PanelPause.Get.Close();

		PanelPause.Get.buttonResume.onClick.RemoveListener(OnClosePause);
		PanelPause.Get.buttonRestart.onClick.RemoveListener(OnClickRestart);
		PanelPause.Get.buttonGiveUp.onClick.RemoveListener(OnClickQuit);

		// Grid and preview are torn down before this panel hides and the edit panel is re-enabled.
		grid.Destroy();
		preview.Destroy();
		gameObject.SetActive(false);
		panelEdit.gameObject.SetActive(true);
	}

	public void OnPressStart()
	{
		OnClickPause();
	}

	public void OnClickCell(GameCell cell, int mouseButton)
	{
		// Undo and redo availability is refreshed after every cell click.
		buttonUndo.button.interactable = grid.undoManager.CanUndo;
		buttonRedo.button.interactable = grid.undoManager.CanRedo;
	}

	public void OnGridReady()
	{
		// The timer starts only here, once the grid reports ready, not in Open.
		timer.run = true;

		buttonPause.button.interactable = true;
		buttonUndo.button.interactable = grid.undoManager.CanUndo;
		buttonRedo.button.interactable = grid.undoManager.CanRedo;
		grid.SelectCell(0);
	}

	public void OnGridSolved()
	{
		Singleton<AudioManager>.Get.StopMusic();
		Singleton<AudioManager>.Get.PlaySound(soundSuccess1);

		// With the callback cleared, further solved reports from the grid are ignored until Open
		// or a restart assigns it again.
		grid.onGridSolved = null;
		buttonPause.button.interactable = false;
		buttonUndo.button.interactable = false;
		buttonRedo.button.interactable = false;
		timer.run = false;

		grid.HideNumbers();
		grid.HideStrips();
		grid.HideLines();
		grid.HideCrosses();
		grid.HideCellsFrame();

		grid.MoveCenter();
        
		// The preview begins fading in at 3 s and is fully visible at 6 s; the second sound plays
		// at 2.5 s, and the true argument makes that delay ignore Time.timeScale.
		preview.image.DOFade(1f, 3f).SetDelay(3f);
        DOVirtual.DelayedCall(2.5f, () => Singleton<AudioManager>.Get.PlaySound(soundSuccess2), true);
	}
	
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

	public void OnClickPause()
	{		
		// The pause button's interactable flag acts as the "playing" state: pause requests,
		// including start and escape presses, are ignored before the grid is ready and after
		// solving.
		if (buttonPause.button.interactable)
		{
			// GameCell.interactive is static, so this blocks input on every cell at once.
			GameCell.interactive = false;
			timer.run = false;

			grid.gameObject.SetActive(false);
			PanelPause.Get.Open();
		}
	}

	public void OnClosePause()
	{
		grid.gameObject.SetActive(true);
		// Profile options and prefs are reread on resume, so changes made while paused take
		// effect.
		grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
		grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);		
		buttonUndo.gameObject.SetActive(PlayerManager.profile.undoEnabled);
		buttonRedo.gameObject.SetActive(PlayerManager.profile.undoEnabled);

		// SmartSlide defaults to on when the pref is unset.
		GameCell.smartSlide = PlayerPrefs.GetInt("SmartSlide", 1) > 0;
		timer.text.enabled = PlayerPrefs.GetInt("ShowTime", 1) > 0;

        // Cell input and the timer come back 0.15 s later, measured in unscaled time.
        DOVirtual.DelayedCall(0.15f, () =>
			{
				GameCell.interactive = true;
				timer.run = true;
			}, true);
	}

	public void OnClickRestart()
	{
		// Pause-panel navigation is off while the confirm box is shown; OnCloseMessage turns it
		// back on after NO.
		PanelPause.Get.navGroup.SetNavigation(false);
		PanelMessage.Get.Open(
			"Are you sure you want to restart the puzzle?\n\n",
			"Restart puzzle",
			"YES",
			"NO",
			OnConfirmRestart,
			OnCloseMessage,
			false);
	}

	/// <summary>
	/// Rebuilds from currentSPuzzle instead of currentPuzzle, keeping the data made in Open. Unlike
	/// Open, it does not assign onGridUndo or onGridRedo. The timer is only zeroed here;
	/// OnGridReady sets it running again.
	/// </summary>
	public void OnConfirmRestart()
	{
		PanelPause.Get.Close();

		grid.Destroy();
		// Pause is blocked again until the rebuilt grid reports ready.
		buttonPause.button.interactable = false;

		preview.Init(PuzzleManager.currentSPuzzle);
		preview.image.DOFade(0f, 0f);
		preview.frame.DOFade(0f, 0f);
		
		grid.gameObject.SetActive(true);
		
		grid.Init(PuzzleManager.currentSPuzzle, OnClickCell);
		grid.SetUndoManager(null);
		grid.InitCheckFlags();
		grid.CheckGrid();
		grid.onGridSolved = OnGridSolved;
		grid.onGridReady = OnGridReady;
		grid.SetNumbersLighted(PlayerManager.profile.hintsEnabled);
		grid.SetNumbersFaded(PlayerManager.profile.numbersEnabled);		

		timer.time = 0f;
		buttonUndo.button.interactable = false;
		buttonRedo.button.interactable = false;
	}

	public void OnClickQuit()
	{
		PanelPause.Get.navGroup.SetNavigation(false);
		PanelMessage.Get.Open(
			"Are you sure you want to quit the puzzle?\n\n",
			"Quit puzzle",
			"YES",
			"NO",
			OnConfirmQuit,
			OnCloseMessage,
			false);
	}

	/// <summary>
	/// Quitting uses the same teardown as leaving through Back.
	/// </summary>
	public void OnConfirmQuit()
	{
		OnClickBack();
	}

	public void OnCloseMessage()
	{
		PanelPause.Get.navGroup.SetNavigation(true);
		// Returns focus to the element the pause panel's navigation group has selected.
		PanelPause.Get.navGroup.selected.Select();
    }

	/// <summary>
	/// After a solve, continuing also tears the test down through OnClickBack.
	/// </summary>
	public void OnClickContinue()
	{
		OnClickBack();
	}

	public void SolvePuzzle()
	{
		grid.Solve();
	}
}
