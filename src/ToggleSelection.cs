/*
 * Shows the selection object when isOn is true and switches the optional default icon to the
 * opposite state.
 */
using UnityEngine;

public class ToggleSelection : MonoBehaviour {
    public GameObject selection;
    public GameObject defaultIcon;

    public void select(bool isOn)
    {
        selection.SetActive(isOn);
        if(defaultIcon!=null)
            defaultIcon.SetActive(!isOn);
    }

}
