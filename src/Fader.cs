/*
 * Fades an image's alpha. FadeIn goes from transparent to the given colour, and FadeOut goes from
 * opaque to transparent. The image takes raycasts during both, and only FadeOut turns that off
 * when it ends, so input stays blocked after a FadeIn.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fader : Singleton<Fader>
{
	public Image image;

	public void FadeIn(Color color, float duration, float delay, TweenCallback onComplete)
	{
		image.color = new Color(color.r, color.g, color.b, 0f);
		image.raycastTarget = true;
		image.DOFade(1f, duration).SetDelay(delay).OnComplete(onComplete);
	}

	public void FadeOut(Color color, float duration, float delay = 0f, TweenCallback onComplete = null)
	{
		image.color = new Color(color.r, color.g, color.b, 1f);
		image.raycastTarget = true;
		image.DOFade(0f, duration).SetDelay(delay).OnComplete(() =>
		{
			image.raycastTarget = false;

			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
}
