using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Show room manager. Bu classta sergideki araçların listelenmesi, seçilen aracın camekana yüklenmesi ve her bir araca tıklandığında
/// bilgi panelindeki değerlerin güncellenmesi gerçekleştirilmektedir.
/// </summary>
public class ShowRoomManager : MonoBehaviour 
{
	
	
	/// <summary>
	/// View mode reached by CarAreaClicked switches this to CameraType.VIEW. BackButtonClicked
	/// switches it back to CameraType.CARS.
	/// </summary>
	public GarageCameraController cameraController;
	public Transform CarContainer;
	public GameObject CarList;
	public GameObject CarArea;
	public GameObject CarProperties;
	public GameObject BuyButton;
	public GameObject GetButton;
	public GameObject TopMenu;
	public GameObject CarPrefab;
	public GameObject CarListContianer;
	public GameObject Stars;
	public Text Name;
	public Text PR;
	public Text MaxSpeed;
	public Text Acceleration;
	public Text Nitro;
	public Text Price;
	public Text Draws;
	public Text DrawCount;
	public Image Class;
	
		
	GameObject currentCarGO;
	CarController currentCar;
	CarData currentCarData;
	string currentCarModel;
	GameObject selectedCarItem;
	ShowroomState currentState;	
	

	/// <summary>
	/// Sahnedeki ShowRoomManager örneğine erişim sağlar.
	/// </summary>
	public static ShowRoomManager instance
	{
		
		// Awake overwrites this, so FindObjectOfType only runs when the property is read before
		// Awake.
		get{
			if(_instance == null)
				_instance = FindObjectOfType<ShowRoomManager>();
			return _instance;
		}
	}
	static ShowRoomManager _instance;
	
	void Awake(){
		_instance = this;
	}
	
	/// <summary>
	/// Buradaki kodlama ile ilk açılan ekranda hangi aracın seçili geleceği belirlenmektedir. İlk araç
	/// seçili gelecektir.
	/// </summary>
	void Start () 
	{
		// The list must exist before the first selection, because SetSelectedCarInfo finds the
		// list item by model name to highlight it. An empty cars list throws on cars[0].
		ListMyCars();
		
		SetSelectedCarInfo(AllCarsController.instance.cars[0].model);
		
		cameraController.SetCameraType(CameraType.CARS);
	}

	/// <summary>
	/// Bu bölümde android cihazlarda bulunan geri butonuna basılması kontrol edilmektedir.
	/// </summary>
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))	
			BackButtonClicked();
	}

	/// <summary>
	/// Bu bölümde araçların scrollview içinde listelenmesi yapılmaktadır. Listedeki bir araca tıklandığında
	/// o araç seçilmektedir.
	/// </summary>
	public void ListMyCars()
	{
		ClearCars();
		
		for(int i=0;i<AllCarsController.instance.cars.Count;i++)
		{
			CarData cd = AllCarsController.instance.cars[i];
			
			GameObject go = Instantiate(CarPrefab) as GameObject;
			// The item is named after the model so that Transform.Find in SetSelectedCarInfo can
			// locate it. With duplicate models, Find returns the first match.
			go.name = cd.model;
			go.transform.SetParent(CarListContianer.transform);
			go.transform.localScale = CarListContianer.transform.localScale;
			// SetParent keeps world placement, so the scale is copied and local z is reset to keep
			// items flat in the scroll view.
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y,0);
			
			GetChild.Text(go, "Name").text = cd.name;
			GetChild.Text(go, "PRank","value").text = cd.currentPR.ToString();
			// classIcons is indexed by the group enum's integer value, so its order must follow
			// that enum.
			GetChild.Image(go, "Class").sprite = AllCarsController.instance.classIcons[(int)cd.group];
			GetChild.RawImage(go, "Car").texture = CarRenderController.instance.getCarTexture(cd);
			
			
			
			SetCarStageStars(GetChild.Object(go, "Bottom","Stars"), cd.baseStage, cd.maxStage);

			// cd is declared inside the loop body, so each listener captures its own car rather
			// than the last one.
			go.GetComponent<Button>().onClick.AddListener(() => {
				SetSelectedCarInfo(cd.model);
			});
		}
	}
	
	/// <summary>
	/// Bu fonksiyon listede araçlar varsa silmek için oluşturulmuştur.
	/// </summary>
	void ClearCars()
	{
	
		// Destroy is deferred to the end of the frame, so the old items can still be found by name
		// until then.
		foreach(Transform child in CarListContianer.transform){
			Destroy(child.gameObject);
		}
	}
	
	//Sergi camekanı içindeki aracı değiştirmek için gerekli fonksiyon
	public void SetSelectedCarInfo(string carModel)
	{
	
		currentCarModel = carModel;
		currentCarData = AllCarsController.GetCarWithModel(currentCarModel);
		
		
		// The previous highlight is cleared first. If the model has no list item, no item stays
		// highlighted.
		if(selectedCarItem!=null)
			GetChild.Object(selectedCarItem, "Selection").SetActive(false);
		
		Transform t = CarListContianer.transform.Find(carModel);
		if(t!=null)
		{
			selectedCarItem = t.gameObject;
			GetChild.Object(selectedCarItem, "Selection").SetActive(true);
		}
		
		Name.text = currentCarData.name;
		Class.sprite = AllCarsController.instance.classIcons[(int)currentCarData.group];
		SetCarStageStars(Stars, currentCarData.baseStage, currentCarData.maxStage);
		Price.text = currentCarData.price.ToString();
		Draws.text = currentCarData.draws.ToString();
		DrawCount.text = "Mevcut Çizim : " + InventoryController.instance.GetDrawsForCar(currentCarData.group, currentCarData.draws).ToString();
		
		
		PR.text = currentCarData.currentPR.ToString();
		MaxSpeed.text = currentCarData.topSpeed.ToString();
		Acceleration.text = currentCarData.acceleration.ToString();
		Nitro.text = currentCarData.nitro.ToString();

		LoadSelectedCar();
		
	}
	
	//Yapılan seçim sonucunda camekana koyulacak olan aracı yükleyen foksiyon
	void LoadSelectedCar()
	{
		if(currentCarGO!=null)
			Destroy(currentCarGO);
		
		// Loads the prefab from Resources/Cars/<model>. A missing prefab makes Load return null
		// and Instantiate throw.
		currentCarGO = Instantiate(Resources.Load("Cars/"+ currentCarModel)as GameObject);
		
		currentCar = currentCarGO.GetComponent<CarController>();
		
		// carData must be set before SetCarDefaultCustomizations, which reads the saved
		// customizations from currentCar.carData.
		currentCar.carData = currentCarData;
		
		
		currentCar.SetStopLights(false);
		currentCar.SetLights(false);
		currentCar.SetMirrors(false);
		
				
		// Collider and Rigidbody are removed so physics does not act on the display model.
		Destroy(currentCarGO.GetComponent<BoxCollider>());
		Destroy(currentCarGO.GetComponent<Rigidbody>());
		// Reparenting keeps the world transform, so local position and rotation are zeroed to
		// place the car at the container origin.
		currentCarGO.transform.SetParent(CarContainer);
		currentCarGO.transform.localPosition = Vector3.zero;
		currentCarGO.transform.localEulerAngles = Vector3.zero;
		
		SetCarDefaultCustomizations();
	}
	// Aracın seviye yıldızlarının renklerinin atanması için kodlama
	void SetCarStageStars(GameObject stars, int currentStage, int maxStage)
	{
		// Children must be named Star1..StarN. Example: stage 2, max 4 and five stars give 1-2
		// active, 3-4 passive, 5 invisible.
		for(int i=0;i<stars.transform.childCount;i++)
		{
			if(i<currentStage)
				GetChild.Image(stars, "Star"+(i+1)).color = GameColors.starActive;
			else if(i<maxStage)
				GetChild.Image(stars, "Star"+(i+1)).color = GameColors.starPassive;
			else
				GetChild.Image(stars, "Star"+(i+1)).color = GameColors.starInvisible;
		}
	}
	
	//Aracın kayıtlı renk, çıkartma ve lastik ayarlarını uygulayan kodlama
	void SetCarDefaultCustomizations()
	{
		SetCarBodyColor(currentCar, currentCar.carData.currentBodyColor);
		SetCarBodyDecal(currentCar, currentCar.carData.currentBodyDecal);
		SetCarTires(currentCar, currentCar.carData.currentTire);
	}
	
	void SetCarBodyColor(CarController car, CarBodyColor color)
	{
		car.SetBodyColor(color);
		
		// All markers are hidden first, so at most one marker per category is shown.
		foreach(CarBodyColor c in AllCarsController.instance.allBodyColors)
		{
			if(c.selected!=null)
				c.selected.SetActive(false);
		}
		if(color.selected!=null){
			color.selected.SetActive(true);
		}
	}
	
	void SetCarBodyDecal(CarController car, CarDecal decal)
	{
		car.SetBodyDecal(decal);
		
		foreach(CarDecal c in AllCarsController.instance.allBodyDecals)
		{
			if(c.selected!=null)
				c.selected.SetActive(false);
		}
		if(decal.selected!=null){
			decal.selected.SetActive(true);
		}
	}
	
	void SetCarTires(CarController car, CarTire tire)
	{
		car.SetTires(tire);
		
		foreach(CarTire t in AllCarsController.instance.tires)
		{
			if(t.selected!=null)
				t.selected.SetActive(false);
		}
		if(tire.selected!=null){
			tire.selected.SetActive(true);
		}
	}
	
	//Button fonksiyonları
	public void StoreButtonClicked() {}
	public void BuyButtonClicked(){}
	public void GetButtonClicked()
	{
		if(InventoryController.instance.GetDrawsForCar(currentCarData.group, currentCarData.draws) >= currentCarData.draws){
		InventoryController.instance.RemoveDrawsForCar(currentCarData.group, currentCarData.draws, currentCarData.draws);
		
		AllCarsController.instance.AddToMyCars(currentCarData.model, currentCarData.name);
		
		// Refreshes the count after RemoveDrawsForCar has run.
		DrawCount.text = "Mevcut Çizim : " + InventoryController.instance.GetDrawsForCar(currentCarData.group, currentCarData.draws).ToString();
		
		Debug.Log("Araç Alındı !!");
		}else
		Debug.Log("Çizim Yetersiz !!");
	}
	/// <summary>
	/// Garage back button clicked. Bu fonksiyon ile showroomda geri tuşuna basıldığında şuan hangi state de olduğumuzu denetliyor.
	/// Eğer araç görünüm modundaysa araç seçim ekranına dönülmesini sağlıyor. Aksi halde ana menü sahnesine dönmemizi sağlıyor.
	/// </summary>
	public void BackButtonClicked()
	{
		// View mode returns to car selection. Any other state leaves the showroom for the mainmenu
		// scene.
		if(currentState == ShowroomState.ViewMode){
			TopMenu.SetActive(true);
			CarList.SetActive(true);
			CarArea.SetActive(true);
			CarProperties.SetActive(true);
			BuyButton.SetActive(true);
			GetButton.SetActive(true);
			
			currentState = ShowroomState.CarSelect;
			
			cameraController.SetCameraType(CameraType.CARS);
		}else
			UnityEngine.SceneManagement.SceneManager.LoadScene("mainmenu");
		
	}
	
	/// <summary>
	/// Cars area clicked. Bu fonksiyon araç alanına basıldığında arayüzü gizleyip kamerayı aracın görünüm moduna
	/// geçirmek için gerekli kodlamayı içermektedir.
	/// </summary>
	public void CarAreaClicked()
	{
		// Only acts from car selection, so repeated clicks in view mode do nothing.
		if(currentState == ShowroomState.CarSelect)
		{
			TopMenu.SetActive(false);
			CarList.SetActive(false);
			CarArea.SetActive(false);
			CarProperties.SetActive(false);
			BuyButton.SetActive(false);
			GetButton.SetActive(false);
			
			currentState = ShowroomState.ViewMode;
			
			cameraController.SetCameraType(CameraType.VIEW);
		}
	}
	
}
