using UnityEngine;

/// <summary>
/// The sky of one weather: the sky light that the camera carries along, whether it is on, and the
/// skybox's texture (none hides the skybox).
/// </summary>
[System.Serializable]
public class WeatherData {
	public WeatherType type;
	public Transform skyLight;
	public bool isLightsOpen;
	public Texture skyboxTexture;
}
