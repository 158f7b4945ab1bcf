/*
 * Opens and closes the pause menu and shows or hides the ad banner along with it. The static
 * isOpen flag follows these calls and is also cleared whenever the component is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseController : MonoBehaviour {

	public GameObject container;
	
	public ControlSettingsController controlSettingsController; 
	
	static PauseController _instance;
	public static PauseController instance {
		get {
			// Before Awake has stored this object, the getter finds it in the scene.
			if (_instance == null) _instance = FindObjectOfType<PauseController>();
			return _instance;
		}
	}
	void Awake() {
		_instance = this;
	}


	void OnDisable ()
	{
		isOpen = false;
	}


	public static bool isOpen = false;

	public void Display()
	{
		isOpen = true;
		
		container.SetActive(true);	
		// Hide turns off only the container, but Display also activates this object so the menu
		// can open when the whole object was inactive.
		gameObject.SetActive(true);
		
		ApplicationController.displayBanner();
	}
	
	public void Hide()
	{
		isOpen =false;
		
		container.SetActive(false);
		
		ApplicationController.hideBanner();
		
	}


	//Button Controls 
	public void ButtonControlsClicked() {
		controlSettingsController.Display();
		
		GGAnalytics.instance.SendUIEvent("Control Settings", "Race");
	}
}
