// Stand-in for UnityEngine.Resources: the host registers what lies behind each path. An unregistered art
// asset (sprite, texture, material, sound) is a blank placeholder; an unregistered GameObject is null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) return asset;
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type == typeof(Object) || type == typeof(GameObject) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            var blank = (Object)Activator.CreateInstance(type);
            blank.name = path.Substring(path.LastIndexOf('/') + 1);
            return blank;
        }

        /// <summary>The scene's objects of a type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var o in StandIn.Engine.SceneObjects(typeof(T), true)) found.Add((T)o);
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }

        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
