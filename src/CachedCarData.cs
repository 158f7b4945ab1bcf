/// <summary>
/// Takes a snapshot of one CarData at construction. The upgraded speed, acceleration and nitro
/// start at the car's base topSpeed, acceleration and nitro. Gear count, engine sound, plate, the
/// chosen colors, the three decals and the tire are copied from the car's current selections.
/// Reassigning the CarData's fields later does not change this snapshot.
/// </summary>
public class CachedCarData
{
	public float upgradedTopSpeed;
	public float upgradedAcceleration;
	public float upgradedNitro;
	public int maxEngineGear;
	public string engineSound;
	public string plate;

	public CarBodyColor currentBodyColor;
	public CarTireColor currentTireColor;
	public CarColor currentWindowColor;
	public CarColor currentCaliperColor;
	public CarColor currentNeonColor;
	public CarDecal currentBodyDecal;
	public CarDecal currentTireDecal;
	public CarDecal currentWindowDecal;

	public CarTire currentTire;

	public CachedCarData(CarData orgData) {
		upgradedTopSpeed = orgData.topSpeed;
		upgradedAcceleration = orgData.acceleration;
		upgradedNitro = orgData.nitro;
		maxEngineGear = orgData.maxEngineGear;
		engineSound = orgData.engineSound;
		plate = orgData.currentPlate;

		currentBodyColor = orgData.currentBodyColor;
		currentTireColor = orgData.currentTireColor;
		currentWindowColor = orgData.currentWindowColor;
		currentCaliperColor = orgData.currentCaliperColor;
		currentNeonColor = orgData.currentNeonColor;
		currentBodyDecal = orgData.currentBodyDecal;
		currentTireDecal = orgData.currentTireDecal;
		currentWindowDecal = orgData.currentWindowDecal;

		currentTire = orgData.currentTire;
	}
}
