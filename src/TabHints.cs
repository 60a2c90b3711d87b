/*
 * An assist settings tab that shows and edits the profile's theme, hints, numbers and undo flags,
 * the same four that PanelSetup's difficulty buttons set. Each change writes its flag and then
 * fires onUpdateHints so listeners can refresh.
 */
using UnityEngine;

using UnityEngine.UI;

public class TabHints : TTab
{
    public delegate void OnUpdateHints();
    public OnUpdateHints onUpdateHints;

    public Text labelTheme;
    public Text labelHints;
    public Text labelNumbers;
    public Text labelUndo;
    
    public Toggle toggleTheme;
    public Toggle toggleHints;
    public Toggle toggleNumbers;
    public Toggle toggleUndo;

    public override void Init()
    {
    }

    public override void Open()
    {
        base.Open();

        // With no profile loaded, all four toggles are disabled and keep whatever state they
        // already had.
        if (PlayerManager.profile == null)
        {
            toggleTheme.interactable = toggleHints.interactable = toggleNumbers.interactable = toggleUndo.interactable = false;
            return;
        }

        labelTheme.color = Color.white;
        toggleTheme.interactable = true;
        toggleTheme.isOn = PlayerManager.profile.themeShown;

        labelHints.color = Color.white;
        toggleHints.interactable = true;
        toggleHints.isOn = PlayerManager.profile.hintsEnabled;

        labelNumbers.color = Color.white;
        toggleNumbers.interactable = true;
        toggleNumbers.isOn = PlayerManager.profile.numbersEnabled;

        labelUndo.color = Color.white;
        toggleUndo.interactable = true;
        toggleUndo.isOn = PlayerManager.profile.undoEnabled;
    }

    public void OnThemeChanged()
    {
        // Needs a non-null profile; Open disables the toggles when there is none.
        PlayerManager.profile.themeShown = toggleTheme.isOn;
        if (onUpdateHints != null) onUpdateHints();
    }

    public void OnHintsChanged()
    {
        PlayerManager.profile.hintsEnabled = toggleHints.isOn;
        if (onUpdateHints != null) onUpdateHints();
    }

    public void OnNumbersChanged()
    {
        PlayerManager.profile.numbersEnabled = toggleNumbers.isOn;
        if (onUpdateHints != null) onUpdateHints();
    }

    public void OnUndoChanged()
    {
        PlayerManager.profile.undoEnabled = toggleUndo.isOn;
        if (onUpdateHints != null) onUpdateHints();
    }
}
