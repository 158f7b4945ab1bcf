// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour. The engine (StandIn/Engine.cs) finds
// the messages (Awake, Start, Update, ...) by reflection and runs them; coroutines and Invoke live there too.
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (value == enabledField) return;
                enabledField = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObjectField != null && gameObjectField.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine, null); }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, null, routine); }

        public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}
