/*
 * Garage item holding body paint settings: color type, base, specular and rim colors, and rim
 * power, specular, gloss and reflection amounts, defaulting to white or 1.
 */
using UnityEngine;

[System.Serializable]
public class CarBodyColor : GarageItem
{
    public ColorType colorType;

    public Color baseColor = Color.white;
    public Color specColor = Color.white;
    public Color rimColor = Color.white;

    public float rimPower = 1.0f;
    public float specular = 1f;
    public float gloss = 1f;
    public float reflection = 1f;

    public override string type
    {
        get
        {
            return "CarBodyColor";
        }
    }
}
