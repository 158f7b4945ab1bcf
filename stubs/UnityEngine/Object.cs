// Stand-in for UnityEngine.Object: the base of every engine object. A destroyed object equals null,
// as in Unity; Instantiate clones a hierarchy with its components' fields (StandIn/Serialization.cs).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives only the name; Unity's ToString adds the type in parentheses after it, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        internal Object ShallowCopy() { var copy = (Object)MemberwiseClone(); copy.destroyed = false; return copy; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Serialization.Clone(original, null, false); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Serialization.Clone(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Serialization.Clone(original, parent, worldPositionStays); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = (T)Serialization.Clone(original, null, false);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root of the object's hierarchy, so passing a child or a child's component
            // keeps the whole tree. Unity keeps only root objects this way and warns for any
            // other.
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.SceneObjects(type, false)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var o in Engine.SceneObjects(typeof(T), false)) found.Add((T)o);
            return found.ToArray();
        }
    }
}
