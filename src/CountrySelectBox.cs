/*
 * A drop-down country picker. Init finds its child widgets by name and clones a hidden template
 * row once for each entry in ApplicationController.instance.countries. Each clone gets its code
 * and a back-reference, so clicking a row comes back here through optionSelected. Opening lifts
 * the backdrop and the list onto the nearest Canvas ancestor. Selecting closes them, shows the
 * chosen name and flag and raises eventListener with the code. Init is guarded, so Awake and
 * setValue may run in either order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class CountrySelectBox: MonoBehaviour, IPointerClickHandler {

	public float maxHeight;

	[HideInInspector]
	public string value;

	private CountrySelectBoxOption currentOption;
	private GameObject listItem;
	private Text label;
	private Image flag;
	private RectTransform bg;
	private GameObject list;
	private RectTransform listContents;
	private bool isOpen;

	[Serializable]
	public class CountrySelectBoxEvent : UnityEvent<string>
	{
	}

	public CountrySelectBoxEvent eventListener;

	private List<CountrySelectBoxOption> selectBoxOptions = new List<CountrySelectBoxOption> ();

	private void Awake () {
		Init ();
	}

	private void Init () {

		// label is only assigned below, so a non-null label means the rows already exist and a
		// second call does nothing.
		if (label != null) {
			return;
		}

		label = GetChild.Text (this.gameObject, "label");
		flag = GetChild.Image (this.gameObject, "flag");
		bg = GetChild.RectTransform (this.gameObject, "bg");
		list = GetChild.Object (this.gameObject, "list");
		listContents = GetChild.RectTransform (this.list, "mask", "contents");

		listItem = GetChild.Object (this.listContents.gameObject, "item");
		listItem.SetActive (false);

		foreach (CountryData data in ApplicationController.instance.countries) {
			GameObject dialogueListItem = (GameObject)Instantiate (listItem);
			dialogueListItem.transform.SetParent (listContents, false);
			GetChild.Text (dialogueListItem, "label").text = data.name;
			GetChild.Image (dialogueListItem, "flag").sprite = data.flag;
			dialogueListItem.GetComponent<CountrySelectBoxOption> ().parentSelectBox = this;
			dialogueListItem.GetComponent<CountrySelectBoxOption> ().value = data.code;
			// Marks the row that matches a value set before Init as current, so picking that row
			// again raises no event.
			if (data.code == this.value) {
				this.currentOption = dialogueListItem.GetComponent<CountrySelectBoxOption> ();
			}
			dialogueListItem.SetActive (true);
			this.selectBoxOptions.Add (dialogueListItem.GetComponent<CountrySelectBoxOption> ());
		}
		
		list.SetActive (false);
	}

	public void OnPointerClick (PointerEventData eventData) {

		if (isOpen) {
			close ();
		} else {
			// Reparenting with worldPositionStays keeps the list where it was on screen. As the
			// canvas's last child it draws over the canvas's other children, and the backdrop is
			// stretched over the whole canvas.
			bg.SetParent (findCanvasParent (), true);
			bg.anchorMin = new Vector2 (0f, 0f);
			bg.anchorMax = new Vector2 (1f, 1f);
			bg.offsetMin = new Vector2 (0f, 0f);
			bg.offsetMax = new Vector2 (1f, 1f);
			list.GetComponent<RectTransform> ().SetParent (findCanvasParent (), true);
			isOpen = true;
			list.SetActive (true);
			bg.gameObject.SetActive (true);
		}
	}

	public void resizeContents ()
	{
		// Caps the list height: contents 900 tall with maxHeight 400 give a list 400 tall, while
		// contents 250 tall give 250.
		if (list != null && list.GetComponent<RectTransform> () != null && listContents != null) {
			list.GetComponent<RectTransform> ().SetSizeWithCurrentAnchors (
				RectTransform.Axis.Vertical, 
				Mathf.Min (listContents.rect.height, maxHeight)
			);
		}
	}

	private Transform findCanvasParent () {

		Transform parent = transform;
		Canvas parentCanvas = null;

		// The search starts at the parent, so a Canvas on this object itself is never returned.
		do {
			parent = parent.parent;
			parentCanvas = parent.GetComponent<Canvas> ();
		} while (parentCanvas == null);

		return parent;
	}

	public void setValue (string newValue) {

		// Init runs first so a value can be set before Awake; a code with no matching row changes
		// nothing.
		Init ();

		for (int i=0;i<this.selectBoxOptions.Count;i++) {
			if (this.selectBoxOptions [i].value == newValue) {
				optionSelected (this.selectBoxOptions [i]);
				return;
			}
		}
	}

	public void optionSelected (CountrySelectBoxOption selectedOption) {

		if (isOpen) {
			close ();
		}

		// Picking the current country again only closes the list and does not fire the event.
		if (currentOption != null && currentOption.value == selectedOption.value) {
			return;
		}

		this.value = selectedOption.value;
		CountryData data = getCountryDataFromCode (selectedOption.value);
		label.text = data.name;
		flag.sprite = data.flag;
		eventListener.Invoke (selectedOption.value);
		currentOption = selectedOption;
	}

	private CountryData getCountryDataFromCode (string code) {
		foreach (CountryData data in ApplicationController.instance.countries) {
			if (data.code == code) {
				return data;
			}
		}
		return null;
	}

	public void close () {
		isOpen = false;
		list.SetActive (false);
		bg.gameObject.SetActive (false);
	}
}
