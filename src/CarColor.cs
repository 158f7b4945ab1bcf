/*
 * Garage item carrying one color, reported with the type string CarColor.
 */
using UnityEngine;

[System.Serializable]
public class CarColor : GarageItem
{
    public Color color = Color.white;

    public override string type
    {
        get
        {
            return "CarColor";
        }
    }
}
