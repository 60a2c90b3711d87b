/*
 * A credits screen that scrolls its content upward at a constant speed, plays its own music, and
 * returns to the extra screen on Back or the B button. Awake records the content's laid-out Y as
 * the scroll target. Open resets the content to zero and tweens it to that Y, and Close restores
 * the music that was playing before.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScreenCredits : TScreen
{
    public Text labelVersion;

    public Transform content;
    public AudioClip music;

    private AudioClip previousMusic;

    private NavigationGroup navGroup;

    private float destY;

    public void Awake()
    {
        navGroup = GetComponent<NavigationGroup>();
        labelVersion.text = "version 1.0.2";

        // The position at load is the scroll end point; it is read before Open moves the content
        // to zero.
        destY = content.transform.localPosition.y;
    }

    public override void Open()
    {

        base.Open();

        if (navGroup != null) navGroup.SelectFirst();

        Singleton<UIController>.Get.onPressB += OnPressB;

        PanelLogo.Get.Close();
        Singleton<ParticlesManager>.Get.SetParticles(0, false);
        Singleton<ParticlesManager>.Get.SetParticles(1, true);
        Singleton<Fader>.Get.FadeOut(Singleton<ColorManager>.Get.mainColor, 1f, 0, null);

        float velocity = 30f;
        // The duration is distance over 30 units per second, so a destY of 1500 scrolls for 50 s
        // after a 2 s delay.
        float duration = destY / velocity;
        content.localPosition = Vector2.zero;
        content.DOLocalMoveY(destY, duration).SetEase(Ease.Linear).SetDelay(2f);

        if (music)
        {
            // Saved only when this screen has its own music, but Close plays previousMusic either
            // way.
            previousMusic = Singleton<AudioManager>.Get.musicAudioSource.clip;
            Singleton<AudioManager>.Get.PlayMusic(music);
        }
    }

    public override void Close()
    {
        Singleton<UIController>.Get.onPressB -= OnPressB;

        Singleton<AudioManager>.Get.PlayMusic(previousMusic);

        base.Close();
    }

    private void OnPressB()
    {
        Singleton<AudioManager>.Get.PlaySound(Main.Get.soundClick);
        OnClickBack();
    }

    public void OnClickBack()
    {
        Singleton<Fader>.Get.FadeIn(Singleton<ColorManager>.Get.mainColor, 1f, 0f, delegate
        {
            // Once the fade-in has covered the screen, stops the scroll tween and jumps it to its
            // end, then switches screens.
            content.DOKill(true);

            Close();
            ScreenManager.Open("ScreenExtra");
        });
    }
}
