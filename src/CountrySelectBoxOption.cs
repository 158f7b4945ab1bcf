/*
 * A country row that reports itself, and so its code, to the owning select box when clicked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CountrySelectBoxOption : MonoBehaviour, IPointerClickHandler {

	public CountrySelectBox parentSelectBox;
	public string value;

	public void OnPointerClick (PointerEventData data) {
		parentSelectBox.optionSelected (this);
	}
}
