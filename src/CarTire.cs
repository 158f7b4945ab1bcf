/*
 * Garage item holding only a folder string, reported as CarTire.
 */
using UnityEngine;

[System.Serializable]
public class CarTire : GarageItem
{
    public string folder;

    public override string type
    {
        get
        {
            return "CarTire";
        }
    }
}
