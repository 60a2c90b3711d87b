// Stands in for Unity's engine API: UnityEngine.Object (Unity-null, Destroy, Find, Instantiate).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        [NonSerialized] internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object x, Object y) { return Dead(x) ? Dead(y) : !Dead(y) && ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !Dead(exists); }
        /// <summary>
        /// A destroyed object is not Equal to null here, unlike Unity, whose Equals compares as ==
        /// does.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { if (!Dead(obj)) Engine.doomed.Add(obj); }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.comps.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        public static T Instantiate<T>(T original) where T : Object { return Cloner.Clone(original); }
    }
}
