/*
 * Animates a composite UI button made of shadow, background, highlight, border and optional text
 * images, fading or sliding it in and out with DOTween. Awake records the shadow and highlight
 * alphas and the resting anchored position, which the fade-in and shift methods restore to;
 * ShiftIn re-records them first. Each animation makes the button non-interactive, and the in
 * animations turn it back on and run the optional callback once the border fade ends. A
 * color-change listener on the ColorManager singleton recolors the alternate text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PButton : MonoBehaviour
{
	public Image shadow;
	public Image background;
	public Image lighted;
	public Image border;

	public Text text;
	public Text textAlt;

	public Image borderLighted;

	[HideInInspector]
	public Button button;

	private float shadowAlpha;
	private float lightedAlpha;

	private Vector3 position;

	private float offset = 100;

	public void Awake()
	{
		// Setup runs only while button is unassigned, so a later call does not re-register the
		// listener or overwrite the recorded values.
		if (button == null)
		{
			button = GetComponent<Button>();
			shadowAlpha = shadow.color.a;
			lightedAlpha = lighted.color.a;
			position = GetComponent<RectTransform>().anchoredPosition;

			Singleton<ColorManager>.Get.onMainColorChangedEvent.AddListener(ColorChanged);
		}
	}

	public void SetText(string text)
	{
		// Only one label gets the text: text wins when both are assigned.
		if (this.text != null)
		{
			this.text.text = text;
		}
		else if (textAlt != null)
		{
			textAlt.text = text;
		}
	}

	public void FadeIn(float duration, float delay = 0, TweenCallback action = null)
	{
		button.interactable = false;

		GetComponent<RectTransform>().anchoredPosition = position;

		shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
		background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
		lighted.color = new Color(lighted.color.r, lighted.color.g, lighted.color.b, 0);
		border.color = new Color(border.color.r, border.color.g, border.color.b, 0);

		if (text != null)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		}

		if (textAlt != null)
		{
			textAlt.color = new Color(textAlt.color.r, textAlt.color.g, textAlt.color.b, 0);
		}

		// borderLighted is set fully opaque at once instead of being faded.
		borderLighted.color = new Color(borderLighted.color.r, borderLighted.color.g, borderLighted.color.b, 1);

		// Shadow and highlight return to their recorded alphas rather than full opacity.
		shadow.DOFade(shadowAlpha, duration).SetDelay(delay);
		background.DOFade(1, duration).SetDelay(delay);
		lighted.DOFade(lightedAlpha, duration).SetDelay(delay);
		if (text != null)
		{
			text.DOFade(1, duration).SetDelay(delay);
		}
		if (textAlt != null)
		{
			textAlt.DOFade(1, duration).SetDelay(delay);
		}
		border.DOFade(1, duration).SetDelay(delay).OnComplete(() =>
		{
			button.interactable = true;

			if (action != null)
			{
				action();
			}
		});
	}

	public void FadeOut(float duration)
	{
		button.interactable = false;

		shadow.DOFade(0, duration);
		background.DOFade(0, duration);
		lighted.DOFade(0, duration);
		border.DOFade(0, duration);
		if (text != null)
		{
			text.DOFade(0, duration);
		}
		if (textAlt != null)
		{
			textAlt.DOFade(0, duration);
		}
	}

	public void ShiftIn(float duration, float delay = 0, TweenCallback action = null)
	{
		button.interactable = false;

		shadowAlpha = shadow.color.a;
		lightedAlpha = lighted.color.a;

		position = GetComponent<RectTransform>().anchoredPosition;

		// With offset 100, a button resting at x = 40 starts at x = 140 and slides left to 40.
		GetComponent<RectTransform>().anchoredPosition = position + (Vector3.right * offset);
		GetComponent<RectTransform>().DOAnchorPosX(position.x, duration).SetDelay(delay);

		shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0);
		background.color = new Color(background.color.r, background.color.g, background.color.b, 0);
		lighted.color = new Color(lighted.color.r, lighted.color.g, lighted.color.b, 0);
		border.color = new Color(border.color.r, border.color.g, border.color.b, 0);

		if (text != null)
		{
			text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		}

		if (textAlt != null)
		{
			textAlt.color = new Color(textAlt.color.r, textAlt.color.g, textAlt.color.b, 0);
		}

		borderLighted.color = new Color(borderLighted.color.r, borderLighted.color.g, borderLighted.color.b, 1);

		shadow.DOFade(shadowAlpha, duration).SetDelay(delay);
		background.DOFade(1, duration).SetDelay(delay);
		lighted.DOFade(lightedAlpha, duration).SetDelay(delay);
        if (text != null)
        {
            text.DOFade(1, duration).SetDelay(delay);
        }
        if (textAlt != null)
		{
			textAlt.DOFade(1, duration).SetDelay(delay);
		}

		border.DOFade(1, duration).SetDelay(delay).OnComplete(() =>
		{
			button.interactable = true;

			if (action != null)
			{
				action();
			}
		});
	}

	public void ShiftOut(float duration, float delay = 0, TweenCallback action = null)
	{
		button.interactable = false;

		// A zero-duration fade hides the lit border immediately.
		borderLighted.DOFade(0, 0);

		// Slides left by offset from the recorded rest position, not from the current one.
		GetComponent<RectTransform>().DOAnchorPosX(position.x - offset, duration).SetDelay(delay);

		shadow.DOFade(0, duration).SetDelay(delay);
		background.DOFade(0, duration).SetDelay(delay);
		lighted.DOFade(0, duration).SetDelay(delay);
		border.DOFade(0, duration).SetDelay(delay);

		// Completion is tied to the label fades, re-enabling the button and running the action
		// when each assigned label finishes.
		if (text != null)
		{
			text.DOFade(0, duration).SetDelay(delay).OnComplete(() =>
			{
				button.interactable = true;

				if (action != null)
				{
					action();
				}
			});
		}

		if (textAlt != null)
		{
			textAlt.DOFade(0, duration).SetDelay(delay).OnComplete(() =>
			{
				button.interactable = true;

				if (action != null)
				{
					action();
				}
			});
		}
	}

	public void OnDestroy()
	{
		// Removal is skipped when the singleton getter returns null.
		if (Singleton<ColorManager>.Get != null)
		{
			Singleton<ColorManager>.Get.onMainColorChangedEvent.RemoveListener(ColorChanged);
		}
	}

	private void ColorChanged(Color newColor)
	{
		// Only the alternate label follows the main color.
		if (textAlt != null)
		{
			textAlt.color = newColor;
        }
	}
}
