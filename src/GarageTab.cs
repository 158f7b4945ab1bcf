/*
 * Bundles highlight, container and button objects plus an icon Image for inspector assignment.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GarageTab 
{
    public GameObject highlight;
    public GameObject container;
    public Image icon;
    public GameObject button;
}
