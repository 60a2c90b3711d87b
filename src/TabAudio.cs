/*
 * An audio settings tab that loads sound volume, music volume and mute from AudioManager in Init,
 * and writes each control's value straight back when it changes.
 */
using UnityEngine;

using UnityEngine.UI;

public class TabAudio : TTab
{
    public Slider sliderSoundVolume;
    public Slider sliderMusicVolume;
    public Toggle toggleMute;

    public override void Init()
    {
        // Read once in Init; reopening the tab does not refresh these values from AudioManager.
        sliderSoundVolume.value = Singleton<AudioManager>.Get.SoundVolume;
        sliderMusicVolume.value = Singleton<AudioManager>.Get.MusicVolume;
        toggleMute.isOn = Singleton<AudioManager>.Get.Mute;
    }

    public override void Open()
    {
        base.Open();
    }

    public void OnSoundVolumeChanged()
    {
        Singleton<AudioManager>.Get.SoundVolume = sliderSoundVolume.value;
    }

    public void OnMusicVolumeChanged()
    {
        Singleton<AudioManager>.Get.MusicVolume = sliderMusicVolume.value;
    }

    public void OnMute()
    {
        Singleton<AudioManager>.Get.Mute = toggleMute.isOn;
    }
}
