/*
 * Keeps the car catalog and the player's owned cars in one object that lives across scenes. Awake
 * numbers every color, decal and tire entry by its array position. It then loads the owned cars
 * from ObscuredPrefs, where each is stored as a MyCarId (uniqueId, model, name) and rebuilt as a
 * copy of its catalog car. The current car id, free-car expiry stamps and purchase flags are also
 * kept in ObscuredPrefs, and setting the current id raises carChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;

public class AllCarsController : MonoBehaviour
{
	public List<CarData> cars;
	public List<CarTire> tires;

	public CarBodyColor[] allBodyColors;
	public CarTireColor[] allTireColors; 
	public CarColor[] allColors;
	public CarDecal[] allBodyDecals;
	public CarDecal[] allTireDecals;
	public CarDecal[] allWindowDecals;
	public Sprite[] classIcons;

	/// <summary>
	/// Rebuilt by GetMyCarList. Each entry is a copy of a catalog car whose uniqueId is the model
	/// plus "_" and a number, while a catalog entry's uniqueId is the bare model.
	/// </summary>
	[HideInInspector] public List<CarData> myCars;
	List<MyCarId> myCarIds;

	public static Texture2D playerCarPhoto;

	private static AllCarsController _instance;
	public delegate void carChangedHandler(string carModel);
	public static event carChangedHandler carChanged;

	void Awake() {
		// A second copy that arrives with a later scene destroys itself, so the first instance and
		// its owned-car list survive.
		if (_instance && _instance != this) {
			DestroyObject(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
			foreach (var car in cars) {
				car.uniqueId = car.model;
			}
			// Each entry's index becomes its array position, so allBodyColors[3] carries index 3.
			for (int i = 0; i < allBodyColors.Length; i++) {
				allBodyColors[i].index = i;
			}
			for (int i = 0; i < allTireColors.Length; i++) {
				allTireColors[i].index = i;
			}
			for (int i = 0; i < allColors.Length; i++) {
				allColors[i].index = i;
			}
			for (int i = 0; i < allBodyDecals.Length; i++) {
				allBodyDecals[i].index = i;
			}
			for (int i = 0; i < allTireDecals.Length; i++) {
				allTireDecals[i].index = i;
			}
			for (int i = 0; i < allWindowDecals.Length; i++) {
				allWindowDecals[i].index = i;
			}
			for (int i = 0; i < tires.Count; i++) {
				tires[i].index = i;
			}
			// Runs only after _instance is set, because GetMyCarList reaches the catalog through
			// the static instance.
			GetMyCarList();
		}
	}

	/// <summary>
	/// Awake sets it; a read before that finds the live object by search and caches it.
	/// </summary>
	public static AllCarsController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AllCarsController>();
			}
			return _instance;
		}
	}

	public static string currentCarId {
		get { 
			string idToReturn = string.Empty;
			// The fallback is the first owned car's id, or an empty string when nothing is owned.
			// A stored value always takes precedence over it.
			if (instance.myCars.Count > 0) {
				idToReturn = instance.myCars[0].uniqueId;
			}
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("currentCarId", idToReturn);
		}
		set { 
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("currentCarId", value);
			// The new id is saved before the event fires, so handlers that read currentCarId
			// already see it.
			if (carChanged != null) {
				carChanged(value);
			}
		}
	}

	public static CarData currentMyCarData {
		get { 
			// Searches owned cars only and returns null if the stored id names no owned car.
			return GetMyCarWithId(currentCarId);
		}
	}

	public static CarData GetCarWithModel(string model) {
		if (instance == null) {
			return null;
		}
		foreach (var car in instance.cars) {
			if (car.model == model) {
				return car;
			}
		}
		return null;
	}

	public static CarData GetMyCarWithId(string carId) {
		if (instance == null) {
			return null;
		}
		foreach (var car in instance.myCars) {
			if (car.uniqueId == carId) {
				return car;
			}
		}
		return null;
	}

	public static int GetMyCarCount() {
		return instance.myCars.Count;
	}

	public void GetMyCarList() {
		myCars = new List<CarData>();
		#pragma warning disable 
		myCarIds = JsonConvert.DeserializeObject<List<MyCarId>>(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("myCarIds", string.Empty));
		#pragma warning restore 

		if (myCarIds != null) {
			// Each saved entry becomes a new copy of its catalog car, carrying the saved id and
			// name.
			for (int i = 0; i < myCarIds.Count; i++) {
				CarData newCar = new CarData(GetCarWithModel(myCarIds[i].model)) {
					uniqueId = myCarIds[i].uniqueId,
					name = myCarIds[i].name
				};
				newCar.isPurchased = true;
				myCars.Add(newCar);
			}
		}
		// With nothing owned, the first catalog car is granted under an id such as "M_1" and saved
		// at once so later loads find it. This needs cars to hold at least one entry.
		if (myCars.Count == 0) {
			CarData newCar = new CarData(cars[0]) {
				uniqueId = cars[0].model + "_1",
				name = cars[0].name
			};
			newCar.isPurchased = true;
			myCars.Add(newCar);
			SaveMyCarList();
		}
	}

	public void SaveMyCarList() {
		// Only id, model and name are written; everything else on a CarData is rebuilt from the
		// catalog on load.
		myCarIds = new List<MyCarId>();
		if (myCars != null) {
			for (int i = 0; i < myCars.Count; i++) {
				MyCarId car = new MyCarId() {
					uniqueId = myCars[i].uniqueId,
					model = myCars[i].model,
					name = myCars[i].name
				};
				myCarIds.Add(car);

			}
		}
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("myCarIds", JsonConvert.SerializeObject(myCarIds));
	}

	/// <summary>
	/// Picks the first free suffix, so with "M_1" and "M_2" owned the new id is "M_3". A collision
	/// re-scans the whole list from index 0. The numbered name is built but the car keeps carName.
	/// </summary>
	public string AddToMyCars(string carModel, string carName) {
		int counter = 1;
		string uniqueId = carModel + "_" + counter;
		string name = carName + " " + counter;
		for (int i = 0; i < myCars.Count; i++) {
			if (uniqueId == myCars[i].uniqueId) {
				counter++;
				uniqueId = carModel + "_" + counter;
				name = carName + " " + counter;
				i = -1;
			}
		}
		// The list is saved at once, and on the next GetMyCarList this car comes back with
		// isPurchased true.
		CarData newCar = new CarData(GetCarWithModel(carModel)) {
			uniqueId = uniqueId,
			name = carName
		};
		myCars.Add(newCar);
		SaveMyCarList();
		return uniqueId;
	}

	public void SetCarPurchased(string carModel, bool isPurchased) {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("CarPurchased_" + carModel, isPurchased);
		if (isPurchased) {
		}
	}

	public void SetCarFreeUntil(string carModel, int untilTimeStamp) {
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("CarFree_" + carModel, untilTimeStamp);
	}

	public int HoursLeftForFreeCar(string carModel) {
		int freeUntil = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("CarFree_" + carModel, 0);
		// Seconds since the Unix epoch, the same scale as the freeUntil stamps written by
		// ApplicationController.pushNotificationReceived.
		int currentTimeStamp = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		// 0 is the default for a car with no stored free period.
		if (freeUntil == 0) {
			return 0;
		}
		// An expired stamp is deleted, so later calls take the 0 path straight away.
		if (freeUntil < currentTimeStamp) {
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("CarFree_" + carModel);
			return 0;
		}
		// Partial hours round up: 5400 s left gives 1.5, returned as 2.
		return Mathf.CeilToInt((freeUntil - currentTimeStamp) / 3600f);
	}
}

/// <summary>
/// Shape of one owned car in the JSON list kept under "myCarIds".
/// </summary>
[System.Serializable]
public class MyCarId
{
	public string uniqueId;
	public string model;
	public string name;
}
