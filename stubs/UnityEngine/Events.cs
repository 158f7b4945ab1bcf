// Stand-in for UnityEngine.Events: events with listeners added from code, and the persistent calls that a scene or
// prefab wires in the inspector (the host's scenes add them through UnityEventTools, as the editor does), which
// Instantiate keeps, pointed at the copy.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.persistentCalls.Add(new KeyValuePair<UnityEngine.Object, MethodInfo>((UnityEngine.Object)call.Target, call.Method));
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<KeyValuePair<Object, MethodInfo>> persistentCalls = new List<KeyValuePair<Object, MethodInfo>>();

        protected static void Call(Action call)
        {
            try { call(); } catch (Exception e) { Engine.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke()
        {
            foreach (var p in persistentCalls.ToArray()) Call(() => p.Value.Invoke(p.Key, null));
            foreach (var l in listeners.ToArray()) Call(() => l());
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// Runs only the listeners added from code: persistent calls wired through UnityEventTools
        /// are never run for this one-argument event, unlike Unity, which runs them as well.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) Call(() => l(arg0)); }
    }
}
