// Stands in for Unity's engine API: GameObject (components, activation).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only DontRequireReceiver is defined in this stub; Unity also defines RequireReceiver, with
    /// value 0, which is the default for its SendMessage calls.
    /// </summary>
    public enum SendMessageOptions { DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        bool active = true;

        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Engine.roots.Add(this);
            Attach((Component)Activator.CreateInstance(transformType, true));
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { Transform p = transform.parent; return active && (p == null || p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            ApplyActivation(was);
        }

        internal void ApplyActivation(bool was)
        {
            bool now = activeInHierarchy;
            if (now && !was) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        internal void SetActiveRaw(bool value) { active = value; }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type) { return comps.Find(type.IsInstanceOfType); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            // The object itself is searched even when inactive, as in Unity.
            foreach (Component c in comps) if (c is T) return (T)(object)c;
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren<Component>(includeInactive).Where(type.IsInstanceOfType).ToArray();
        }

        void Collect<T>(List<T> list, bool inactive)
        {
            if (!inactive && !activeInHierarchy) return;
            foreach (Component c in comps) if (c is T) list.Add((T)(object)c);
            foreach (Transform t in transform.children) t.gameObject.Collect(list, inactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform.GetType() == type ? transform : transform.Replace(type);
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            Engine.comps.Add(c);
        }

        /// <summary>
        /// The options argument is ignored in this stub, whereas in Unity, RequireReceiver makes a
        /// message that no component handles log an error.
        /// </summary>
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null); }

        internal void Send(string method, object value)
        {
            foreach (Component c in comps.ToArray()) Engine.Call(c, method, value);
        }
    }
}
