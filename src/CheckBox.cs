/*
 * A sliding on/off toggle. A click flips isChecked, and its setter moves the knob, shows or hides
 * the active graphic, sets the ON/OFF label and raises eventListener with the new value. While
 * editing, OnValidate repaints the toggle from the serialized field without raising the event.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Checkbox : MonoBehaviour, IPointerClickHandler {

	public RectTransform toggleTransform;
	public RectTransform activeTransform;
	public Text toggleLabel;

	[SerializeField]
	private bool _isChecked;
	[Header("On Checked (Bool)")]
	public CheckBoxEvent eventListener;

	public bool isChecked {
		get {
			return _isChecked;
		}
		// Because the setter only acts on a real change, assigning the current value neither
		// repaints nor raises the event.
		set {
			if (_isChecked != value) {
				_isChecked = value;
				updateTogglePosition();
				eventListener.Invoke(value);
			}
		}
	}

	void OnValidate() { updateTogglePosition(); }

    [Serializable]
	public class CheckBoxEvent : UnityEvent<bool>
	{
		
	}

	public void OnPointerClick(PointerEventData eventData) {
		isChecked = !isChecked;
	}

	private void updateTogglePosition () {
		if (toggleTransform == null) {
			return;
		}

		if (isChecked) {
			toggleTransform.localPosition = new Vector2(44f, -2f);
		} else {
			toggleTransform.localPosition = new Vector2(-44f, -2f);
		}

		if (activeTransform != null) {
			activeTransform.gameObject.SetActive(isChecked);
		}

		if (toggleLabel != null) {
			toggleLabel.text = isChecked ? "ON" : "OFF";
		}
	}
}
