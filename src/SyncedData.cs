using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Services;

/// <summary>
/// Settings synced with the game's server: the store SKUs, the exit dialog's apps and the player's
/// country. The server's answer arrives later, then raises the events.
/// </summary>
[Serializable]
public class SyncedData
{
	public List<string> skus;
	public List<ExitApp> exitApps;
	public string countryCode;
	public List<Promotion> promotions;
	public bool multiplayerEnabled;

	public delegate void syncedDataDelegate();
	public static event syncedDataDelegate settingsReady;
	public static event syncedDataDelegate exitAppsChanged;
	public static event syncedDataDelegate skusChanged;

	public void Init() {
		SettingsServer.FetchSettings(delegate(string json) {
			JsonConvert.PopulateObject(json, this, new JsonSerializerSettings() { ObjectCreationHandling = ObjectCreationHandling.Replace });
			if (settingsReady != null) {
				settingsReady();
			}
			if (exitAppsChanged != null) {
				exitAppsChanged();
			}
			if (skusChanged != null) {
				skusChanged();
			}
		});
	}

	/// <summary>
	/// USER sends the user's data: the referrer and the push token.
	/// </summary>
	public void SyncWithWeb(SyncType type) {
		Dictionary<string, string> data = new Dictionary<string, string>();
		if (type == SyncType.USER) {
			data["referrer"] = DataController.instance.referrer;
			data["pushToken"] = DataController.instance.pushToken;
		}
		SettingsServer.Send(type.ToString(), JsonConvert.SerializeObject(data));
	}
}
