// Stands in for Unity's UnityEngine.Events API (UnityEvent, UnityAction).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		class Call { public Delegate d; public object[] args; }
		List<Call> persistent = new List<Call>();
		List<Delegate> calls = new List<Delegate>();
		// As in Unity, the calls being run are rebuilt when the listeners changed, also by an Invoke nested in one of them.
		List<Call> executing = new List<Call>();
		bool dirty = true;

		protected void Add(Delegate d) { calls.Add(d); dirty = true; }
		protected void Remove(Delegate d) { calls.RemoveAll(c => c.Equals(d)); dirty = true; }
		public void RemoveAllListeners() { calls.Clear(); dirty = true; }

		// Host-facing: a listener as the scene's inspector binds it; it survives RemoveAllListeners and Instantiate copies it.
		public void AddPersistentListener(UnityAction call) { AddPersistent(call, null); }
		public void AddPersistentListener<A>(UnityAction<A> call, A arg) { AddPersistent(call, new object[] { arg }); }
		protected void AddPersistent(Delegate d, object[] args) { persistent.Add(new Call { d = d, args = args }); dirty = true; }

		protected void Fire(object[] arg)
		{
			if (dirty)
			{
				executing.Clear();
				executing.AddRange(persistent);
				foreach (var d in calls) executing.Add(new Call { d = d });
				dirty = false;
			}
			for (int i = 0; i < executing.Count; i++)
			{
				Call c = executing[i];
				if (c.d.Target is Object o && o == null) continue;
				try { c.d.DynamicInvoke(c.args ?? (c.d.Method.GetParameters().Length == 0 ? new object[0] : arg)); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}

		internal UnityEventBase Clone(Func<Object, Object> remap)
		{
			var e = (UnityEventBase)MemberwiseClone();
			e.calls = new List<Delegate>();
			e.executing = new List<Call>();
			e.dirty = true;
			e.persistent = persistent.ConvertAll(c => new Call {
				d = c.d.Target is Object o ? Delegate.CreateDelegate(c.d.GetType(), remap(o), c.d.Method) : c.d,
				args = c.args == null ? null : Array.ConvertAll(c.args, a => a is Object ao ? remap(ao) : a) });
			return e;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { Fire(new object[0]); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void AddPersistentListener(UnityAction<T0> call) { AddPersistent(call, null); }
		public void Invoke(T0 arg0) { Fire(new object[] { arg0 }); }
	}
}
