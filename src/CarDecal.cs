/*
 * Garage item with a decal folder string, a tint color and a tiling factor, defaulting to white
 * and 1.
 */
using UnityEngine;

[System.Serializable]
public class CarDecal : GarageItem
{
    public string folder;
    public Color color = Color.white;
    public float tile = 1.0f;

    public override string type
    {
        get
        {
            return "CarDecal";
        }
    }
}
