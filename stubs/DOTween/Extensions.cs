// Stand-in for DOTween's shortcut extensions (core and UI module) and tween settings extensions.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float Lerp(float a, float b, float p) { return a + (b - a) * p; }

		static Tweener FloatTween(Object target, float duration, System.Func<float> get, System.Action<float> set, float to)
		{
			return new Tweener<float>(target, duration, get, set, to, Lerp);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return FloatTween(target, duration, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue);
		}

		public static Tweener DOColor(this Outline target, Color endValue, float duration)
		{
			return new Tweener<Color>(target, duration, () => target.effectColor, c => target.effectColor = c, endValue,
				(a, b, p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p)));
		}

		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			return FloatTween(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
		{
			return FloatTween(target, duration, () => target.anchoredPosition.x, x => { Vector2 v = target.anchoredPosition; v.x = x; target.anchoredPosition = v; }, endValue);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return new Tweener<Vector2>(target, duration, () => target.sizeDelta, v => target.sizeDelta = v, endValue,
				(a, b, p) => new Vector2(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p)));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
		{
			return FloatTween(target, duration, () => target.localPosition.x, x => { Vector3 v = target.localPosition; v.x = x; target.localPosition = v; }, endValue);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return FloatTween(target, duration, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return new Tweener<Vector3>(target, duration, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue),
				(a, b, p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p)));
		}

		public static int DOKill(this Component target, bool complete)
		{
			return Tween.Kill(target, complete);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		/// <summary>
		/// A loops value of -1, which DOTween treats as infinite, ends this stub's tween on its
		/// first frame, since Advance compares the elapsed time with duration times loops.
		/// </summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T From<T>(this T t) where T : Tweener { t.Flip(); return t; }
	}
}
