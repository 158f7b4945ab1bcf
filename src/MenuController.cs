using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The main menu's navigation: which screen is showing and the ones before it.
/// </summary>
public class MenuController : MonoBehaviour
{
	public static MenuState menuState = MenuState.HOME;

	public RaceMapManager raceMap;
	public RaceMenuManager raceMenu;
	/// <summary>
	/// The garage is the inventory screen: the player's cases and the cards that upgrade the bikes.
	/// </summary>
	public InventoryManager inventory;

	// The screens shown before the current one; the home screen starts it over.
	Stack<MenuState> history = new Stack<MenuState>();

	private static MenuController _instance;
	public static MenuController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<MenuController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// menuState is static, so the menu opens again on the screen it left for a race (the race line
	/// for a race info), unless the game asked for another one on its way back.
	/// </summary>
	void Start() {
		if (ApplicationController.shouldForwardToGarage) {
			menuState = MenuState.GARAGE;
		}
		else if (ApplicationController.shouldForwardToMap || ApplicationController.shouldForwardToRooms) {
			menuState = MenuState.MAP;
		}
		else if (ApplicationController.shouldForwardToRaces || menuState == MenuState.RACEINFO) {
			menuState = MenuState.RACES;
		}
		Show(menuState);
		if (menuState == MenuState.RACES) {
			raceMenu.UpdateGangRaces(RacingController.instance.currentGang);
		}
		ApplicationController.shouldForwardToGarage = false;
		ApplicationController.shouldForwardToRaces = false;
		ApplicationController.shouldForwardToMap = false;
		ApplicationController.shouldForwardToRooms = false;
	}

	public void GoToBack() {
		Show(history.Count > 0 ? history.Pop() : MenuState.HOME);
	}

	/// <summary>
	/// Every caller passes consumeEnergy true and storeType Cases; no screen change spends energy or
	/// opens the store, so neither is used.
	/// </summary>
	public void DisplayScreen(MenuState state, bool consumeEnergy, StoreTypes storeType) {
		if (state == MenuState.HOME) {
			history.Clear();
		}
		else if (state != menuState) {
			history.Push(menuState);
		}
		Show(state);
	}

	void Show(MenuState state) {
		menuState = state;
		HideScreens();
		TopMenuController.instance.Display();
		TopMenuController.instance.ShowBackButton(state != MenuState.HOME);
		switch (state) {
			case MenuState.HOME:
				raceMap.Display();
				break;
			case MenuState.GANGS:
			case MenuState.RACES:
			case MenuState.RACEINFO:
				raceMenu.Display(state);
				break;
			case MenuState.MAP:
				// After a game's next the map opens on its race list; the rooms come up by themselves,
				// as the map opens on the last game type.
				MapController.instance.display(ApplicationController.shouldForwardToMap);
				break;
			case MenuState.GARAGE:
				inventory.Display();
				break;
		}
	}

	void HideScreens() {
		raceMap.Hide();
		raceMenu.Hide();
		MapController.instance.hide();
		inventory.Hide();
		ShopManager.instance.Hide();
	}

	void hideMenu(bool isRace) {
		HideScreens();
		TopMenuController.instance.Hide();
		LoadingController.instance.display(isRace);
	}

	public void ShowroomButtonClicked() {
		hideMenu(false);
		SceneManager.LoadScene("showroom");
	}

	public void GarageButtonClicked() {
		DisplayScreen(MenuState.GARAGE, true, StoreTypes.Cases);
	}

	public void ShowLoadingScreen() {
		hideMenu(true);
	}
}
