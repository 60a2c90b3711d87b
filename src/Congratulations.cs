/*
 * Plays a one-shot "well done" banner each time the object is enabled. A strip scrolls across the
 * screen, the label and its outline fade in and back out, and a check sound plays. After
 * scrollDuration the object disables itself, so the next SetActive(true) runs OnEnable and replays
 * the whole animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// -----------------------------------------------------------------------------
//
// Congratulations - 22/06/2018
//
// -----------------------------------------------------------------------------

public class Congratulations : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake; if several instances wake, Get points at the last one.
    /// </summary>
    public static Congratulations Get;

    public AudioClip  soundCheck;

    public Transform  strip;
    public Text       textShadow, textNormal;

    public float      scrollDuration = 1f;
    public float      fadeDuration = 1f;
    public float      fadeDelay = .2f;

    // -------------------------------------------------------------------------
    // Unity
    // -------------------------------------------------------------------------

    private void Awake()
    {
        Get = this;
    }

	// -------------------------------------------------------------------------

    private void OnEnable()
    {
        // The multiply and divide are integer arithmetic done before the float conversion, so the
        // result truncates: a 1366-pixel screen gives 1200*1366/1024 = 1600, and a 1920-pixel
        // screen gives 2250.
        float width = 1200 * Screen.width / 1024;

        strip.localPosition = new Vector2(-width, 0f);
        strip.DOLocalMoveX(width, scrollDuration);

        textNormal.color = new Color(textNormal.color.r, textNormal.color.g, textNormal.color.b, 0f);
        // Two yoyo loops fade the label up to full alpha over fadeDuration and then back to zero
        // over another fadeDuration, starting after fadeDelay.
        textNormal.DOFade(1f, fadeDuration).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(fadeDelay);

        Outline outline = textNormal.GetComponent<Outline>();
        Color endColor = new Color(Color.black.r, Color.black.g, Color.black.b, 52f / 255f);
        // The outline starts fully transparent and runs the same delayed two-loop yoyo toward a
        // translucent black, so it appears and vanishes with the text.
        outline.effectColor = new Color(Color.black.r, Color.black.g, Color.black.b, 0f);
        outline.DOColor(endColor, fadeDuration).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetDelay(fadeDelay);

        DOVirtual.DelayedCall(0f, () =>
        {
            Singleton<AudioManager>.Get.PlaySound(soundCheck);
        });

        DOVirtual.DelayedCall(scrollDuration, () =>
        {
            gameObject.SetActive(false);
        });
    }

}
