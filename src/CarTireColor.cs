/*
 * Garage item holding tire paint settings: color type, base and specular colors, and specular,
 * gloss and reflection amounts.
 */
using UnityEngine;

[System.Serializable]
public class CarTireColor : GarageItem
{
    public ColorType colorType;

    public Color baseColor = Color.white;
    public Color specColor = Color.white;

    public float specular = 1f;
    public float gloss = 1f;
    public float reflection = 1f;

    public override string type
    {
        get
        {
            return "CarTireColor";
        }
    }
}
