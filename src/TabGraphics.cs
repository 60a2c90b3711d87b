/*
 * A graphics tab that lists screen resolutions at least 720 pixels tall, selects the current one
 * on open, and applies resolution, fullscreen and vsync only when Apply is pressed. The filtered
 * list is kept so that a dropdown index maps back to its Resolution.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class TabGraphics : TTab
{
    public Dropdown comboResolutions;
    public Toggle toggleFullscreen;
    public Toggle toggleVSync;

    public Text labelWeb;
    public Transform container;

    private List<Resolution> resolutions;

    public override void Init()
    {
        labelWeb.gameObject.SetActive(false);
        container.gameObject.SetActive(true);

        InitResolutions();
    }

    public void InitResolutions()
    {
        comboResolutions.ClearOptions();

        resolutions = new List<Resolution>();
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            // Drops modes under 720 pixels tall: 1280x720 stays, while 1024x600 is left out.
            if (Screen.resolutions[i].height >= 720) resolutions.Add(Screen.resolutions[i]);
        }

        List<string> texts = new List<string>(resolutions.Count);
        for (int i = 0; i < resolutions.Count; i++) texts.Add(resolutions[i].width + " x " + resolutions[i].height);
        comboResolutions.AddOptions(texts);
    }

    public override void Open()
    {
        base.Open();

        // If no listed mode matches the current screen size, the dropdown keeps its previous
        // value.
        for (int i = 0; i < resolutions.Count; i++)
        {
            if (resolutions[i].width == Screen.width)
            {
                if (resolutions[i].height == Screen.height)
                {
                    comboResolutions.value = i;
                }
            }
        }

        toggleFullscreen.isOn = Screen.fullScreen;
        print("QualitySettings.vSyncCount " + QualitySettings.vSyncCount);
        // VSync is shown from the saved preference, which defaults to on, rather than from
        // QualitySettings.
        toggleVSync.isOn = PlayerPrefs.GetInt("VSync", 1) > 0;
    }

    public void OnClickApply()
    {
        Screen.SetResolution(resolutions[comboResolutions.value].width, resolutions[comboResolutions.value].height, toggleFullscreen.isOn);
        // A vSyncCount of 1 waits for every vertical blank, and 0 turns vsync off.
        QualitySettings.vSyncCount = toggleVSync.isOn ? 1 : 0;

        PlayerPrefs.SetInt("VSync", toggleVSync.isOn ? 1 : 0);
    }
    
}
