/*
 * A game settings tab that stores the smart-slide and show-time flags in PlayerPrefs as 1 or 0.
 */
using UnityEngine;

using UnityEngine.UI;

public class TabGame : TTab
{
    public delegate void OnUpdateSettingsGame();
    public OnUpdateSettingsGame onUpdateSettingsGame;

    public Toggle toggleSmartSlide;
    public Toggle toggleShowTime;

    public override void Init()
    {
        
    }

    public override void Open()
    {
        base.Open();

        // Reloaded on every open. ShowTime defaults to on and SmartSlide to off.
        toggleSmartSlide.isOn = PlayerPrefs.GetInt("SmartSlide", 0) > 0;
        toggleShowTime.isOn = PlayerPrefs.GetInt("ShowTime", 1) > 0;
    }
    
    public void OnSmartSlideChanged()
    {
        PlayerPrefs.SetInt("SmartSlide", toggleSmartSlide.isOn ? 1 : 0);
    }

    public void OnShowTimeChanged()
    {
        PlayerPrefs.SetInt("ShowTime", toggleShowTime.isOn ? 1 : 0);

        // Only the show-time change notifies listeners through onUpdateSettingsGame.
        if (onUpdateSettingsGame != null) onUpdateSettingsGame();
    }
}
