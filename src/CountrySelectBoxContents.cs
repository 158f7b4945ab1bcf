/*
 * Asks the owning select box to refit the list height whenever these contents are resized.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CountrySelectBoxContents : UIBehaviour {

	public CountrySelectBox parentSelectBox;

	protected override void OnRectTransformDimensionsChange() {
		parentSelectBox.resizeContents ();
	}
}
