/*
 * Sets up random play. On open it gathers the solved puzzles whose status id has four characters,
 * sets the size sliders' upper bound to the largest side among them, restores the sliders and
 * toggles from PlayerPrefs, and filters. Filtering writes PuzzlePicker.puzzles, which Play then
 * draws from. Play requires at least 15 puzzles; it saves the settings, picks one and switches to
 * the puzzle screen.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PanelRandom : TPanel
{
    public static PanelRandom Get;

    public TScreen screen;

    public Slider sliderSizeMin;
    public Slider sliderSizeMax;
    public Text labelSizeMinValue;
    public Text labelSizeMaxValue;
    public Toggle toggleTheme;
    public Toggle toggleHighlight;
    public Toggle toggleFade;
    public Toggle toggleUndo;
    public Text labelPuzzlesAvailable;
    public Button buttonBack;

    private SPuzzleData[] puzzlesAvailable;

    /// <summary>
    /// Black at alpha 100/255, used for the count label when fewer than 15 puzzles pass the filter.
    /// </summary>
    private Color colorGray = new Color(0, 0, 0, 100f / 255f);

    public NavigationGroup navGroup { get; private set; }

    public void Start()
    {
    }

    public override void Init()
    {
        // Resets the picker's recent-pick history once, when the panel is initialized; PickPuzzle
        // reads this list and needs it to exist.
        PuzzlePicker.lastPuzzlesPicked = new List<string>();

        navGroup = GetComponent<NavigationGroup>();

        Get = this;
        base.Init();
    }

    public override void Open()
    {
        base.Open();

        // Statuses must be resolved and have four-character ids; a puzzle is kept only when some
        // such status shares its id.
        List<PuzzleStatus> solved = PlayerManager.profile.puzzles.FindAll(s => s.resolved && s.id.Length == 4);
        puzzlesAvailable = PuzzleManager.puzzles.ToList().FindAll(p => solved.Exists(s => s.id == p.id)).ToArray();

        // Starting at 5 keeps the slider range at least 5 with no or only small puzzles; puzzles
        // 10×8 and 6×12 raise it to 12.
        int maxSize = 5;
        for (int i = 0; i < puzzlesAvailable.Length; i++)
        {
            int size = puzzlesAvailable[i].width > puzzlesAvailable[i].height ? puzzlesAvailable[i].width : puzzlesAvailable[i].height;
            if (size > maxSize)
            {
                maxSize = size;
            }
        }

        sliderSizeMin.maxValue = maxSize;
        // maxValue is set before the saved value, so Unity's Slider clamps a stored value that
        // exceeds the current largest size.
        sliderSizeMin.value = PlayerPrefs.GetInt("RandomSizeMin", 5);
        sliderSizeMax.maxValue = maxSize;
        sliderSizeMax.value = PlayerPrefs.GetInt("RandomSizeMax", maxSize);

        labelSizeMinValue.text = sliderSizeMin.value + "";
        labelSizeMaxValue.text = sliderSizeMax.value + "";

        // Each option defaults to on when no value has been saved.
        toggleTheme.isOn = PlayerPrefs.GetInt("RandomTheme", 1) > 0;
        toggleHighlight.isOn = PlayerPrefs.GetInt("RandomHighlight", 1) > 0;
        toggleFade.isOn = PlayerPrefs.GetInt("RandomFade", 1) > 0;
        toggleUndo.isOn = PlayerPrefs.GetInt("RandomUndo", 1) > 0;

        FilterPuzzles();

        navGroup.SetNavigation(true);
        navGroup.SelectFirst();
    }

    public override void Close()
    {
        puzzlesAvailable = null;

        base.Close();
    }

    public void OnSizeMinValueChanged()
    {
        labelSizeMinValue.text = sliderSizeMin.value + "";
        // Keeps min ≤ max by pushing the max slider up; OnSizeMaxValueChanged mirrors this by
        // pulling the min down.
        if (sliderSizeMin.value > sliderSizeMax.value)
        {
            sliderSizeMax.value = sliderSizeMin.value;
            labelSizeMaxValue.text = sliderSizeMax.value + "";
        }

        FilterPuzzles();
    }

    public void OnSizeMaxValueChanged()
    {
        labelSizeMaxValue.text = sliderSizeMax.value + "";
        if (sliderSizeMax.value < sliderSizeMin.value)
        {
            sliderSizeMin.value = sliderSizeMax.value;
            labelSizeMinValue.text = sliderSizeMin.value + "";
        }

        FilterPuzzles();
    }

    private void FilterPuzzles()
    {
        // Both width and height must lie within [min, max]; with 5 to 10, an 8×10 puzzle passes
        // and a 10×12 does not.
        PuzzlePicker.puzzles = puzzlesAvailable.ToList().FindAll(p => p.width >= sliderSizeMin.value && p.width <= sliderSizeMax.value && p.height >= sliderSizeMin.value && p.height <= sliderSizeMax.value);
        labelPuzzlesAvailable.text = string.Format("{0} puzzles available", PuzzlePicker.puzzles.Count);
        // The 15 threshold matches the one OnClickPlay enforces.
        labelPuzzlesAvailable.color = PuzzlePicker.puzzles.Count >= 15 ? Color.white : colorGray;
    }

    public void OnClickInfo()
    {
        // This panel's navigation stays off while the awards panel is open, and the close listener
        // added here is removed in OnCloseInfo so listeners do not pile up across openings.
        navGroup.SetNavigation(false);
        PanelAwards.Get.buttonClose.onClick.AddListener(OnCloseInfo);
        PanelAwards.Get.Open();
    }

    public void OnCloseInfo()
    {
        PanelAwards.Get.buttonClose.onClick.RemoveListener(OnCloseInfo);
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    public void OnClickPlay()
    {
        if (PuzzlePicker.puzzles.Count < 15)
        {
            navGroup.SetNavigation(false);
            // With no second label, the OK button runs OnCloseMessage, which turns this panel's
            // navigation back on.
            PanelMessage.Get.Open("There must be at least " + 15 + " puzzles available.\n\nPlease increase this number.", "Puzzles number low", "OK", null, OnCloseMessage);
        }
        else
        {
            // Settings are saved only when a game actually starts, not when the panel closes.
            PlayerPrefs.SetInt("RandomSizeMin", (int)sliderSizeMin.value);
            PlayerPrefs.SetInt("RandomSizeMax", (int)sliderSizeMax.value);
            PlayerPrefs.SetInt("RandomTheme", toggleTheme.isOn ? 1 : 0);
            PlayerPrefs.SetInt("RandomHighlight", toggleHighlight.isOn ? 1 : 0);
            PlayerPrefs.SetInt("RandomFade", toggleFade.isOn ? 1 : 0);
            PlayerPrefs.SetInt("RandomUndo", toggleUndo.isOn ? 1 : 0);

            SPuzzleData puzzle = PuzzlePicker.PickPuzzle();
            if (puzzle != null)
            {
                PuzzleManager.currentSPuzzle = puzzle;
                // Random mode is cleared again by OnClickBack.
                Main.Get.randomMode = true;

                Singleton<ParticlesManager>.Get.Enable(true);
                // The logo panel, the host screen and this panel close before the puzzle screen
                // opens.
                PanelLogo.Get.Close();
                screen.Close();
                Close();
                ScreenManager.Open("ScreenPuzzle");
            }
        }
    }

    public void OnCloseMessage()
    {
        navGroup.SetNavigation(true);
        navGroup.selected.Select();
    }

    public void OnClickBack()
    {
        Main.Get.randomMode = false;
        Close();
    }
}
