// Helpers for the scene builders: objects, texts, images and buttons laid out as a scene file holds them;
// an object under a UI object is a UI object too (it has a RectTransform).
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Kit
{
    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null && parent.transform is RectTransform) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Picture(GameObject parent, string name)
    {
        return Obj(name, parent).AddComponent<Image>();
    }

    /// <summary>A button with an Image; a label child when given; a wired handler when given: a component's method is
    /// a persistent call, as the inspector wires it.</summary>
    public static Button Btn(GameObject parent, string name, string label = null, Action onClick = null, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (label != null) Label(go, "label", label);
        if (onClick?.Target is UnityEngine.Object) UnityEventTools.AddPersistentListener(button.onClick, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), onClick.Target, onClick.Method));
        else if (onClick != null) button.onClick.AddListener(() => onClick());
        return button;
    }

    public static Sprite Art(string name) { return new Sprite { name = name }; }

    public static T[] Many<T>(int count, Func<int, T> make)
    {
        var items = new T[count];
        for (int i = 0; i < count; i++) items[i] = make(i);
        return items;
    }
}
