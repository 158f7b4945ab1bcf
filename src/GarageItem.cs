/*
 * Base for garage entries: price, category, index and object links are runtime-only and left out
 * of serialization, while type names the concrete kind.
 */
using UnityEngine;

[System.Serializable]
public abstract class GarageItem
{
    [System.NonSerialized]
    public int price;
    [System.NonSerialized]
    public CustomizeType itemType;
    [System.NonSerialized]
    public int index;
    [System.NonSerialized]
    public GameObject selected;
    [System.NonSerialized]
    public GameObject relatedGameObject;
    public abstract string type { get; }
}
