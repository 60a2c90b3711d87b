// Stand-in for DOTween's core: Tween, Tweener, TweenCallback, Ease, LoopType and DOVirtual, advanced by the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only six of DOTween's ease types exist here.
	/// </summary>
	public enum Ease { Linear, InCubic, InQuart, OutQuad, InOutQuad, OutBack }

	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		static readonly List<Tween> running = new List<Tween>();
		static float last;

		internal readonly Object target;
		internal float delay, duration;
		float waited, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool started, killed;

		internal Tween(Object target, float duration)
		{
			Check();
			Engine.onFrame -= Tick;
			Engine.onFrame += Tick;
			this.target = target;
			this.duration = duration;
			running.Add(this);
		}

		static void Check()
		{
			if (Time.time < last) running.Clear();
			last = Time.time;
		}

		static void Tick(float dt)
		{
			Check();
			foreach (Tween t in running.ToArray())
				if (!t.killed) t.Advance(dt);
			running.RemoveAll(t => t.killed);
		}

		internal static int Kill(Object target, bool complete)
		{
			int n = 0;
			foreach (Tween t in running.ToArray())
				if (!t.killed && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
			return n;
		}

		void Advance(float dt)
		{
			if (!ReferenceEquals(target, null) && target == null) { killed = true; return; }
			if (!started)
			{
				waited += dt;
				if (waited < delay) return;
				dt = waited - delay;
				started = true;
				Begin();
			}
			elapsed += dt;
			if (duration <= 0f || elapsed >= duration * loops) { Kill(true); return; }
			int cycle = (int)(elapsed / duration);
			float t = elapsed / duration - cycle;
			Set(Eval(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1f - t : t));
		}

		internal void Kill(bool complete)
		{
			if (killed) return;
			killed = true;
			if (!complete) return;
			if (!started) { started = true; Begin(); }
			Set(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
			if (onComplete == null) return;
			try { onComplete(); }
			catch (System.Exception e) { Engine.exceptions.Add(e); System.Console.Error.WriteLine(e); }
		}

		float Eval(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InCubic: return t * t * t;
				case Ease.InQuart: return t * t * t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case Ease.OutBack: float u = t - 1f; return 1f + 2.70158f * u * u * u + 1.70158f * u * u;
				default: return 1f - (1f - t) * (1f - t);
			}
		}

		internal virtual void Begin() { }
		internal virtual void Set(float p) { }
	}

	public class Tweener : Tween
	{
		internal Tweener(Object target, float duration) : base(target, duration) { }
		internal virtual void Flip() { }
	}

	internal sealed class Tweener<V> : Tweener
	{
		readonly System.Func<V> get;
		readonly System.Action<V> set;
		readonly System.Func<V, V, float, V> lerp;
		V from, to;
		bool flipped;

		internal Tweener(Object target, float duration, System.Func<V> get, System.Action<V> set, V to, System.Func<V, V, float, V> lerp) : base(target, duration)
		{
			this.get = get;
			this.set = set;
			this.to = to;
			this.lerp = lerp;
		}

		internal override void Begin() { if (!flipped) from = get(); }
		internal override void Set(float p) { set(lerp(from, to, p)); }

		internal override void Flip()
		{
			if (started || flipped) return;
			flipped = true;
			from = to;
			to = get();
			set(from);
		}
	}

	public static class DOVirtual
	{
		/// <summary>
		/// ignoreTimeScale is ignored in this stub, whereas DOTween's DelayedCall, with its default
		/// of true, runs on unscaled time.
		/// </summary>
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			return new Tween(null, delay) { onComplete = callback };
		}
	}
}
