// Stand-in for UnityEngine.GameObject: a named object with an active state, a Transform and components.
// An object whose root was made by Engine.NewAsset is a prefab asset: never active, outside the scene.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAssetRoot;
        internal bool dontDestroyOnLoad;
        /// <summary>
        /// Any string is taken as a tag here, also through Component.tag; Unity refuses a tag that
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.AddRoot(this);
            foreach (var t in componentTypes) AddComponent(t);
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfField || destroyed) return false;
                var parent = transform.parent;
                return parent == null ? !isAssetRoot : parent.gameObject.activeInHierarchy;
            }
        }

        internal bool inScene { get { var root = transform.root.gameObject; return !root.isAssetRoot && !destroyed; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool before = activeInHierarchy;
            activeSelfField = value;
            if (before != activeInHierarchy) Engine.HierarchyActiveChanged(this, !before);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || (inScene ? activeInHierarchy : activeSelf)) Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            foreach (var c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            foreach (var child in go.transform.children)
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, includeInactive, found);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type)
                || type == typeof(Canvas))
                MakeRectTransform();
            if (type == typeof(RectTransform)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour mb) Engine.Register(mb);
            return component;
        }

        void MakeRectTransform()
        {
            if (transform is RectTransform) return;
            var old = transform;
            var rect = new RectTransform { gameObject = this };
            rect.CopyFrom(old);
            components[components.IndexOf(old)] = rect;
            transform = rect;
        }

        public static GameObject Find(string name)
        {
            foreach (var root in Engine.Roots())
            {
                if (!root.activeInHierarchy) continue;
                if (!name.Contains("/")) { var hit = FindActive(root.transform, name); if (hit != null) return hit; continue; }
                string rest = name.StartsWith("/") ? name.Substring(1) : name;
                int slash = rest.IndexOf('/');
                if (slash < 0) { if (root.name == rest) return root; continue; }
                if (root.name != rest.Substring(0, slash)) continue;
                var t = root.transform.Find(rest.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        static GameObject FindActive(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy) return null;
            if (t.name == name) return t.gameObject;
            foreach (var child in t.children) { var hit = FindActive(child, name); if (hit != null) return hit; }
            return null;
        }
    }
}
