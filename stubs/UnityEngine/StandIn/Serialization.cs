// What Unity's serializer does for the stand-in: the field values a loaded scene leaves before Awake
// (ApplyDefaults) and the copy that Instantiate makes of a hierarchy, its references and the events' persistent calls
// pointed at the clone (Clone); listeners added at run time are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        static bool IsProjectType(Type t) { return t.Assembly != engine; }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type, bool everyField)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (everyField || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) yield return f;
                }
        }

        static Type ListElement(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        // ---- the state a scene leaves ----

        public static void ApplyDefaults(MonoBehaviour mb)
        {
            if (!IsProjectType(mb.GetType())) return;
            foreach (var f in SerializedFields(mb.GetType(), false))
            {
                var value = f.GetValue(mb);
                var filled = Default(value, f.FieldType, f.Name, mb.gameObject, 0);
                if (!ReferenceEquals(filled, value)) f.SetValue(mb, filled);
            }
        }

        static object Default(object value, Type type, string name, GameObject owner, int depth)
        {
            if (depth > 7) return value;
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray)
            {
                var array = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                if (IsSerializableClass(type.GetElementType()))
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(Default(array.GetValue(i), type.GetElementType(), name + "[" + i + "]", owner, depth + 1), i);
                return array;
            }
            var element = ListElement(type);
            if (element != null)
            {
                var list = (IList)(value ?? Activator.CreateInstance(type));
                if (IsSerializableClass(element))
                    for (int i = 0; i < list.Count; i++) list[i] = Default(list[i], element, name + "[" + i + "]", owner, depth + 1);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return ReferenceEquals(value, null) ? Wire(type, name, owner) : value;
            if (IsSerializableClass(type))
            {
                value = value ?? Activator.CreateInstance(type, true);
                foreach (var f in SerializedFields(type, false))
                {
                    var inner = f.GetValue(value);
                    var filled = Default(inner, f.FieldType, name + "." + f.Name, owner, depth + 1);
                    if (!ReferenceEquals(filled, inner)) f.SetValue(value, filled);
                }
            }
            return value;
        }

        /// <summary>What a scene would have wired into an Object field left empty.</summary>
        static Object Wire(Type type, string name, GameObject owner)
        {
            // Fills an empty reference with an existing scene object of the type, a new child
            // object or a new asset. In Unity a reference that the scene left unassigned loads as
            // null, and nothing is created for it.
            if (typeof(MonoBehaviour).IsAssignableFrom(type) && IsProjectType(type))
            {
                foreach (var existing in Engine.SceneObjects(type, true)) return existing;
                var mb = (MonoBehaviour)Blank(owner, name).AddComponent(type);
                ApplyDefaults(mb);
                return mb;
            }
            if (type == typeof(GameObject)) return Blank(owner, name);
            if (type == typeof(Transform)) return Blank(owner, name).transform;
            if (type == typeof(RectTransform)) return Blank(owner, name).AddComponent<RectTransform>();
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : Blank(owner, name).AddComponent(type);
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            var asset = (Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }

        static GameObject Blank(GameObject owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        // ---- Instantiate ----

        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = null;
            Engine.Build(() =>
            {
                root = CopyTree(source, map);
                root.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                // Each project MonoBehaviour in the clone has its empty serialized fields filled,
                // as a loaded scene's are here. Unity's Instantiate creates nothing for these
                // fields, so references the original left unassigned stay null in the clone.
                foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) ApplyDefaults(mb);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                else if (source.transform.parent != null)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
            });
            if (!Engine.loading) Engine.ActivateTree(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelfField = source.activeSelfField, tag = source.tag, layer = source.layer };
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.transform.CopyLocal(source.transform);
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var added = copy.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)added).enabledField = b.enabledField;
                map[c] = added;
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool every = !IsProjectType(from.GetType());
            foreach (var f in SerializedFields(from.GetType(), every))
            {
                if (Copy(f.GetValue(from), f.FieldType, map, 0, out var value)) f.SetValue(to, value);
            }
        }

        static bool Copy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (value is Object o) { result = map.TryGetValue(o, out var mapped) ? mapped : o; return true; }
            if (value is Events.UnityEventBase wired)
            {
                var copy = (Events.UnityEventBase)Activator.CreateInstance(value.GetType());
                foreach (var p in wired.persistentCalls)
                    copy.persistentCalls.Add(new KeyValuePair<Object, MethodInfo>(map.TryGetValue(p.Key, out var target) ? target : p.Key, p.Value));
                result = copy;
                return true;
            }
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (Copy(array.GetValue(i), copy.GetType().GetElementType(), map, depth + 1, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            var element = ListElement(value.GetType());
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in (IList)value) list.Add(Copy(item, element, map, depth + 1, out var e) ? e : null);
                result = list;
                return true;
            }
            if (!IsSerializableClass(value.GetType())) return false;
            var instance = Activator.CreateInstance(value.GetType(), true);
            foreach (var f in SerializedFields(value.GetType(), false))
                if (Copy(f.GetValue(value), f.FieldType, map, depth + 1, out var v)) f.SetValue(instance, v);
            result = instance;
            return true;
        }
    }
}
