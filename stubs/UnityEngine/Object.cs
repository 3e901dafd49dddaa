// Stand-in for UnityEngine.Object: a destroyed object (or a component made with `new`) compares equal to null.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objectName;

        public string name
        {
            get { Component c = this as Component; return c != null && c.go != null ? c.go.objectName : objectName; }
            set { Component c = this as Component; if (c != null && c.go != null) c.go.objectName = value; else objectName = value; }
        }

        internal virtual bool Alive { get { return !destroyed; } }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.Alive;
            bool bNull = ReferenceEquals(b, null) || !b.Alive;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        /// <summary>
        /// Here Equals compares references only, so a destroyed object is not Equals(null); Unity's
        /// Equals, like its == operator, also treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return Alive ? name + " (" + GetType().FullName + ")" : "null"; }

        /// <summary>Destroys the object at the end of the frame (at once outside a frame).</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

        public static Object FindObjectOfType(Type type) { return Engine.Find(type); }

        public static T FindObjectOfType<T>() where T : Object { return (T)Engine.Find(typeof(T)); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, null); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Instantiate(original, position, rotation);
        }
    }
}
