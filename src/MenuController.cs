using UnityEngine;

/// <summary>
/// The main menu's navigation: which screen is showing and the one before it.
/// </summary>
public class MenuController : MonoBehaviour
{
	public static MenuState menuState = MenuState.HOME;
	private static MenuState previousMenuState = MenuState.HOME;

	private static MenuController _instance;
	public static MenuController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MenuController>();
			}
			return _instance;
		}
	}

	public void GoToBack() {
		menuState = previousMenuState;
	}

	public void DisplayScreen(MenuState state, bool consumeEnergy, StoreTypes storeType) {}
	public void ShowroomButtonClicked() {}
	public void GarageButtonClicked() {}
	public void ShowLoadingScreen() {}
}
