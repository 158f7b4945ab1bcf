using UnityEngine;

/// <summary>
/// The race's settings button. The race has one settings panel, the control settings, so that is
/// what it opens.
/// </summary>
public static class SettingsController {

	public static void display() {
		ControlSettingsController.instance.Display();
	}
}
