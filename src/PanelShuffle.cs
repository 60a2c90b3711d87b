/*
 * A random-puzzle setup panel. Two sliders bound a size range and a toggle decides whether solved
 * puzzles are included. Every change calls FilterPuzzles, which asks PuzzleManager to rebuild its
 * shuffle list and then updates the count label and the Play button. Play and Back both save the
 * settings to PlayerPrefs. Play then picks a puzzle, turns on random mode and opens the puzzle
 * screen, while Back turns random mode off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class PanelShuffle : TPanel
{
    public static PanelShuffle Get;

    public TScreen screen;

    public Slider sliderSizeMin;
    public Slider sliderSizeMax;
    public Text labelSizeMinValue;
    public Text labelSizeMaxValue;
    public Toggle toggleSolvedPuzzles;

    public Text labelPuzzlesAvailable;

    public Button buttonBack;
    public Button buttonPlay;

    private SPuzzleData[] puzzlesAvailable;

    /// <summary>
    /// Black at about 39% alpha (100/255), used to dim the count label when no puzzle matches.
    /// </summary>
    private Color colorGray = new Color(0, 0, 0, 100f / 255);

    public NavigationGroup navGroup { get; private set; }

    public void Start()
    {

    }

    public override void Init()
    {
        // Resets the list of recently picked puzzles each time the panel is initialized.
        PuzzleManager.lastPuzzlesPicked = new List<string>();

        navGroup = GetComponent<NavigationGroup>();

        Get = this;

        base.Init();
    }

    public override void Open()
    {
        base.Open();

        // Both sliders are capped at 25. The stored values default to 5 and 25 when nothing has
        // been saved yet.
        int maxSizeAvailable = 25;

        sliderSizeMin.value = PlayerPrefs.GetInt("RandomSizeMin", 5);
        sliderSizeMin.maxValue = maxSizeAvailable;
        sliderSizeMax.value = PlayerPrefs.GetInt("RandomSizeMax", maxSizeAvailable);
        sliderSizeMax.maxValue = maxSizeAvailable;
        labelSizeMinValue.text = sliderSizeMin.value.ToString();
        labelSizeMaxValue.text = sliderSizeMax.value.ToString();
        // Stored as 1 or 0 because PlayerPrefs has no bool type.
        toggleSolvedPuzzles.isOn = PlayerPrefs.GetInt("RandomSolvedPuzzle", 0) > 0;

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
        labelSizeMinValue.text = sliderSizeMin.value.ToString();
        // Keeps min at or below max by pushing the other slider: raising min to 18 while max is 15
        // sets max to 18.
        if (sliderSizeMin.value > sliderSizeMax.value)
        {
            sliderSizeMax.value = sliderSizeMin.value;
            labelSizeMaxValue.text = sliderSizeMax.value.ToString();
        }

        FilterPuzzles();
    }

    public void OnSizeMaxValueChanged()
    {
        labelSizeMaxValue.text = sliderSizeMax.value.ToString();
        if (sliderSizeMax.value < sliderSizeMin.value)
        {
            sliderSizeMin.value = sliderSizeMax.value;
            labelSizeMinValue.text = sliderSizeMin.value.ToString();
        }

        FilterPuzzles();
    }

    public void OnSolvedPuzzlesChanged()
    {
        FilterPuzzles();
    }

    /// <summary>
    /// The casts truncate the slider floats, so a value of 12.7 would be passed as 12.
    /// </summary>
    public void FilterPuzzles()
    {
        PuzzleManager.UpdateShufflePuzzles((int)sliderSizeMin.value, (int)sliderSizeMax.value, toggleSolvedPuzzles.isOn);

        labelPuzzlesAvailable.text = string.Format("{0} puzzles available", PuzzleManager.shufflePuzzles.Count);
        labelPuzzlesAvailable.color = PuzzleManager.shufflePuzzles.Count > 0 ? Color.white : colorGray;

        // Play is only clickable when at least one puzzle matches.
        buttonPlay.interactable = PuzzleManager.shufflePuzzles.Count > 0;
    }

    public void OnClickPlay()
    {
        if (PuzzleManager.shufflePuzzles.Count == 0)
        {
            // Turns off panel navigation while the message box is open; OnCloseMessage turns it
            // back on.
            navGroup.SetNavigation(false);
            PanelMessage.Get.Open("There must be at least " + 15 + " puzzles available.\n\nPlease increase this number.",
                                  "Puzzles number low", "OK", null, OnCloseMessage, null, false);
        }
        else
        {
            PlayerPrefs.SetInt("RandomSizeMin", (int)sliderSizeMin.value);
            PlayerPrefs.SetInt("RandomSizeMax", (int)sliderSizeMax.value);
            PlayerPrefs.SetInt("RandomSolvedPuzzle", toggleSolvedPuzzles.isOn ? 1 : 0);

            // A null pick leaves the panel open, with the settings already saved.
            SPuzzleData sPuzzle = PuzzleManager.PickPuzzle(toggleSolvedPuzzles.isOn);
            if (sPuzzle != null)
            {
                PuzzleManager.currentSPuzzle = sPuzzle;

                // Random mode is set before the puzzle screen opens; OnClickBack clears it.
                Main.Get.randomMode = true;
                Singleton<ParticlesManager>.Get.Enable(true);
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
        // Refocuses the control that was selected before the message appeared.
        navGroup.selected.Select();
    }

    public void OnClickBack()
    {
        PlayerPrefs.SetInt("RandomSizeMin", (int)sliderSizeMin.value);
        PlayerPrefs.SetInt("RandomSizeMax", (int)sliderSizeMax.value);
        PlayerPrefs.SetInt("RandomSolvedPuzzle", toggleSolvedPuzzles.isOn ? 1 : 0);
        Main.Get.randomMode = false;
        Close();
    }

}
