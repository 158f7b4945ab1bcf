/*
 * Runs one car in a lane-based road game: either the player's car, driven by input, or a
 * multiplayer opponent, replayed from recorded position samples. The static factories load a
 * prefab from Resources and assign carData and carType. They apply body, decal and tire looks,
 * then call PrepareForGame, which detaches the two axles, builds the gear speed table and spawns
 * the exhaust effects. From then on, each FixedUpdate moves the front axle, drags the rear axle a
 * fixed wheelbase behind it and places the body midway between them. AI collision callbacks,
 * road-edge clamping and a road loop that shifts everything back by the level length adjust speed,
 * position and carStatus. Gear shifts run as coroutines that ramp currentRPM while isChangingGear
 * holds acceleration and friction still.
 */
using System.Collections;
using UnityEngine;

public class CarController : MonoBehaviour
{
    [System.NonSerialized] public string uniqueId;
    /// <summary>
    /// NORMAL is the only status in which AIColliderEnter reacts. SMALL_HIT marks a soft bump and
    /// is cleared by AIColliderExit or after 0.5 s. BLINKING is set by RealignCar and lasts
    /// invulnerableDuration. CRASHED is set only by a scenario crash.
    /// </summary>
    [System.NonSerialized] public CarStatus carStatus = CarStatus.NORMAL;
    /// <summary>
    /// Chooses UpdatePlayer or UpdateOpponent in FixedUpdate. It also decides whether
    /// PrepareForGame starts the engine sound and whether quality changes can enable mirrors, so it
    /// must be set before PrepareForGame runs.
    /// </summary>
    [System.NonSerialized] public CarType carType;
    /// <summary>
    /// Must be assigned before anything reads cachedCarData, because that wrapper is built once
    /// from whatever carData holds at first access.
    /// </summary>
    [System.NonSerialized] public CarData carData;
    private CachedCarData _cachedCarData;

    /// <summary>
    /// Lazily built on first read and then kept. Assigning a different carData afterwards does not
    /// rebuild it, so upgraded speed, acceleration and gear values stay those of the first carData.
    /// </summary>
    public CachedCarData cachedCarData {
        get {
            if (_cachedCarData == null) {
                _cachedCarData = new CachedCarData(carData);
            }
            return _cachedCarData;
        }
    }

    // Global values
    public string model;
    /// <summary>
    /// Set to this object's transform in PrepareForGame. Each update it is placed midway between
    /// the axles and turned to face the front axle.
    /// </summary>
    public Transform carTransform;
    /// <summary>
    /// Gets the local pitch and roll animation in UpdatePlayer and parents the rider. Its named
    /// children ("spineIK", "lookIK", the foot targets and "pelvisPos") are looked up by SetRider.
    /// </summary>
    public Transform bodyTransform;
    /// <summary>
    /// Rotated by SetDrivingDinamics, and holds the hand IK targets "rightHandIK" and "leftHandIK".
    /// </summary>
    public Transform steeringTransform;
    /// <summary>
    /// HideRider shows one of these two containers and hides the other.
    /// </summary>
    public Transform interiorContainer;
    public Transform exteriorContainer;
    public Transform shadowTransform;
    /// <summary>
    /// Headlight and mirrors are null-checked before use; stoplight and glows are toggled together
    /// by SetStopLights without a check.
    /// </summary>
    public GameObject headlight;
    public GameObject stoplight;
    public GameObject glows;
    public GameObject mirrors;
    public Transform camPivot;
    public Transform headPivot;

    // Wheels
    public Transform frontAxle;
    /// <summary>
    /// Both axles are unparented in PrepareForGame and move in world space. The front axle is
    /// steered and translated, and the rear axle trails it at axleDistance, set once in
    /// PrepareForGame from their starting gap.
    /// </summary>
    public Transform rearAxle;
    /// <summary>
    /// One container per wheel, each refilled by SetTires. Containers 0 and 1 are yawed by the
    /// steering angle, and container 1 gets an extra 180° turn.
    /// </summary>
    public Transform[] wheelContainers;

    // Exhaust
    public Transform[] muzzleContainers;
    /// <summary>
    /// Filled in PrepareForGame with one muzzle and one exhaust instance per entry of
    /// muzzleContainers, parented to that container.
    /// </summary>
    private ParticleSystem[] muzzleParticleSystems;
    private ExhaustController[] exhaustControllers;

    // Interior / Exterior
    [System.NonSerialized] public float halfWidth;
    /// <summary>
    /// Half of carData.size, set only in SetCarProperties. They size the collision rect, the
    /// push-out clamps against AI cars and availableRoadWidth.
    /// </summary>
    [System.NonSerialized] public float halfLength;
    /// <summary>
    /// Moves the front axle by currentSpeed times speedFactor world units per second. UpdatePlayer
    /// never lets it end a step below 0.
    /// </summary>
    [System.NonSerialized] public float currentSpeed;
    [System.NonSerialized] public float acceleration;
    [System.NonSerialized] public float currentRPM;
    /// <summary>
    /// Sum of every levelLength the road has looped back. Adding the axle's local z gives the true
    /// distance driven, as getDistance and RecordData do.
    /// </summary>
    [System.NonSerialized] public float totalDistance;
    [System.NonSerialized] public float totalGasDuration;
    [System.NonSerialized] public float totalGasPressedDuration;
    [System.NonSerialized] public float totalNitroPressedDuration;
    /// <summary>
    /// Longest unbroken stretch of gas seen; totalGasDuration is the current stretch and is zeroed
    /// by brakes, release or a road-side hit.
    /// </summary>
    [System.NonSerialized] public float maxGasDuration;
    /// <summary>
    /// Set to 0 while the car is pinned against a car beside it and steering into it, and back to 1
    /// on collider exit, realign or reset.
    /// </summary>
    [System.NonSerialized] public float currentStrafeSpeed;
    /// <summary>
    /// In degrees. For the player it is limited to ±25; for an opponent it is interpolated from the
    /// recorded samples.
    /// </summary>
    [System.NonSerialized] public float steeringAngle;
    [System.NonSerialized] public float maxRPM = 3000;
    /// <summary>
    /// Starts at 1 and is used as an index: gear g spans speedAtGears[g] up to speedAtGears[g + 1].
    /// </summary>
    [System.NonSerialized] public int currentGear = 1;
    [System.NonSerialized] public int currentLaneIndex;
    /// <summary>
    /// False until PrepareForGame runs, so FixedUpdate does nothing for a car that has not been
    /// prepared.
    /// </summary>
    [System.NonSerialized] public bool inGame;
    /// <summary>
    /// True while a GearUp or GearDown coroutine runs. Meanwhile gas adds no speed, friction is
    /// skipped and currentRPM is not recomputed from speed.
    /// </summary>
    [System.NonSerialized] public bool isChangingGear;
    /// <summary>
    /// Cached in PrepareForGame and toggled by the blink, MakeVulnerable and ResetCar loops.
    /// </summary>
    private MeshRenderer[] renderers;
    /// <summary>
    /// Per wheel, filled by SetTires from the tire model's "orbit" child and its "rim" and "blur"
    /// children.
    /// </summary>
    private Transform[] wheels;
    private Transform[] wheelRims;
    private Transform[] wheelBlurs;
    /// <summary>
    /// Gear boundary speeds built in PrepareForGame with maxEngineGear + 2 entries, so currentGear
    /// + 1 stays in range up to the top gear.
    /// </summary>
    private float[] speedAtGears;

    // Headlight blinking
    private float currentBlinkDuration;
    /// <summary>
    /// Both timers advance only while BLINKING. The first resets after every toggle, the second
    /// after the whole invulnerable period.
    /// </summary>
    private float totalBlinkDuration;

    // Sound
    private SoundController soundController;
    
    // Rider
    private RiderController riderController;

    // Road
    private float availableRoadWidth;

#region constants
    // Driving specs
    private float axleDistance;
    /// <summary>
    /// Also used in reverse by UpdateOpponent, which divides a recorded z speed by it to get back a
    /// currentSpeed value.
    /// </summary>
    private const float speedFactor = 0.36f;
    private float originalTireHeight = 0.287f;

    // Constant values
    private const float roadWidth = 8.1f;

    // Car status configs
    private float singleblinkDuration = 0.1f;
    /// <summary>
    /// Blinking toggles the renderers every singleblinkDuration and stops once invulnerableDuration
    /// of blinking has passed. baseSpeed is the speed restored on reset and realign, and outside
    /// multiplayer PrepareForGame replaces it with speedAtGears[1].
    /// </summary>
    private float invulnerableDuration = 1f;
    private float baseSpeed = 20f;

#endregion

    // Z rotation
    private float zRotationAngle;
    private Quaternion targetRotation;

    // Physics constants
    private bool canHitRoadSide = true;
    /// <summary>
    /// Lane used by RealignPosition and ResetCar. PrepareForGame may change it in story mode
    /// according to the traffic direction.
    /// </summary>
    private int startLaneIndex = 2;

    /// <summary>
    /// Remembers the SetRims state last applied (0, 1 or 2), so FixedUpdate only calls SetRims when
    /// the speed band changes.
    /// </summary>
    private int runningState = 0;
    
    // Opponent specific values
    private float lastPositionSend;
    /// <summary>
    /// Time.time of the last multiplayer sample appended by RecordData, which spaces samples at
    /// least 0.1 s apart.
    /// </summary>
    private float opponentPositionTimestamp;
    private Vector3 opponentVelocity;
    private Vector3 opponentPosition;
    private Vector3 opponentRotation;
    /// <summary>
    /// Property ID of "_OpponentOpacity", cached by SetOpponentShaders before SetOpacity is first
    /// called.
    /// </summary>
    private int opponentOpacityShaderID;
    /// <summary>
    /// The two recorded samples that bracket the current game time. Both are cleared by ResetCar so
    /// the replay restarts from the beginning of the track.
    /// </summary>
    private CarPositionData nextCarPositionData;
    private CarPositionData previousCarPositionData;

    public Shader bodyShader;
    public Shader bodyWithDecalShader;

#region instantiate
    /// <summary>
    /// Builds an opponent from indices into the AllCarsController lists. carType is set before
    /// PrepareForGame so no engine sound is started, and SetTires must come before PrepareForGame
    /// because PrepareForGame calls SetRims, which walks wheelRims. The shader swap runs last, on
    /// the already prepared car.
    /// </summary>
    public static CarController InstantiateOpponent(string model, int bodyColorID, int tireColorID, int windowColorID, int bodyDecalID, int tireDecalID, int windowDecalID, int tireID) {
        GameObject carObject = (GameObject)Instantiate(Resources.Load("Cars/" + model)); 

        CarController carController = carObject.GetComponent<CarController>();
        carController.carType = CarType.OPPONENT;
        // PrepareForGame reads cachedCarData, so carData has to be in place before it runs.
        carController.carData = AllCarsController.GetCarWithModel(model);
        carController.SetTires(AllCarsController.instance.tires[tireID]);
        carController.PrepareForGame();
        carController.SetOpponentShaders(
           AllCarsController.instance.allBodyColors[bodyColorID],
           AllCarsController.instance.allTireColors[tireColorID],
           AllCarsController.instance.allColors[windowColorID],
           AllCarsController.instance.allBodyDecals[bodyDecalID],
           AllCarsController.instance.allTireDecals[tireDecalID],
           AllCarsController.instance.allWindowDecals[windowDecalID],
           AllCarsController.instance.tires[tireID]
        );
        return carController;
    }

    public static CarController InstantiatePlayer(CarData carData) {
        // Builds the Resources path "Cars/<model>" from the car data and hands it to the overload
        // below.
        return InstantiatePlayer((GameObject)Resources.Load("Cars/" + carData.model), carData);
    }

    /// <summary>
    /// Used when the caller already holds the car prefab. Everything after instantiation is done by
    /// SetCarProperties.
    /// </summary>
    public static CarController InstantiatePlayer(GameObject carResource, CarData carData) {
        GameObject carObject = (GameObject)Instantiate(carResource); 
        
        CarController carController = carObject.GetComponent<CarController>();

        carController.carData = carData;
        SetCarProperties(carController);

        return carController;
    }

    /// <summary>
    /// halfWidth is set before PrepareForGame because PrepareForGame derives availableRoadWidth
    /// from it. For example, a size.x of 2 gives halfWidth 1 and an available width of 8.1 − 1 =
    /// 7.1. Tires are set before PrepareForGame for the same wheelRims reason as in
    /// InstantiateOpponent.
    /// </summary>
    private static void SetCarProperties(CarController carController) {
        carController.carType = CarType.PLAYER;
        carController.halfWidth = carController.carData.size.x/2;
        carController.halfLength = carController.carData.size.y/2;

        carController.SetBodyColor(carController.carData.currentBodyColor);
        carController.SetBodyDecal(carController.carData.currentBodyDecal);
        carController.SetTires(carController.carData.currentTire);
        carController.PrepareForGame();
    }
#endregion

#region opponent
    /// <summary>
    /// Shader.SetGlobalFloat sets the value for every material that reads "_OpponentOpacity", not
    /// just this car's. It uses the ID cached by SetOpponentShaders, so it should not be called
    /// before that method.
    /// </summary>
    public void SetOpacity(float opacity) {
        Shader.SetGlobalFloat(opponentOpacityShaderID, opacity);
    }

    /// <summary>
    /// Moves every material of this car to the shader variant whose name has "Car" replaced by
    /// "Opponent", then colours the body and tire materials. Skinned meshes such as the rider only
    /// get the shader swap. Finally it caches the opacity property ID and sets opacity to fully
    /// visible.
    /// </summary>
    public void SetOpponentShaders(CarBodyColor bodyColor, CarTireColor tireColor, CarColor windowColor, CarDecal bodyDecal, CarDecal tireDecal, CarDecal decal, CarTire tire) {
        MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();
        int length = renderers.Length;

        for (int i=0; i<length; i++){
            // Reading Renderer.materials gives per-renderer instances, which is why the names
            // compared below carry Unity's " (Instance)" suffix.
            foreach (Material mat in renderers[i].materials) {
                mat.shader = Shader.Find(mat.shader.name.Replace("Car","Opponent"));
                
                if (mat.name == "color (Instance)") {
                    // body_color
                    mat.color = bodyColor.baseColor;
                    mat.SetColor("_SpecColor", bodyColor.rimColor);
                    mat.SetFloat("_Reflection", bodyColor.reflection);
                    // Gloss rises with reflection: a reflection of 0.4 gives 0.5 + 0.2 = 0.7.
                    mat.SetFloat("_Gloss", 0.5f + bodyColor.reflection * 0.5f);
                    // A decal folder of "0" selects the plain body shader; any other folder
                    // selects the decal shader and loads "Decals/<folder>/decal". In both branches
                    // the Opponent variant is looked up again, because assigning bodyShader or
                    // bodyWithDecalShader undoes the earlier swap.
                    if(bodyDecal.folder=="0"){
                        mat.shader = bodyShader;
                        mat.shader = Shader.Find(mat.shader.name.Replace("Car","Opponent"));
                    } else {
                        mat.shader = bodyWithDecalShader;
                        mat.SetTexture("_DecalTex",Resources.Load("Decals/"+bodyDecal.folder+"/decal") as Texture2D);
                        mat.SetColor("_DecalColor",bodyDecal.color);
                        mat.shader = Shader.Find(mat.shader.name.Replace("Car","Opponent"));
                    }
                    
                }
                // Tire materials keep their Opponent shader and only get colour, specular,
                // reflection and gloss values.
                if (mat.name == "tire (Instance)") {
                    // tire_color
                    mat.color = tireColor.baseColor;
                    mat.SetColor("_SpecColor", tireColor.specColor);
                    mat.SetFloat("_Reflection", tireColor.reflection);
                    mat.SetFloat("_Gloss", tireColor.gloss);
                    
                }
            }
        }
        
        SkinnedMeshRenderer[] sRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
        int sLenght = sRenderers.Length;
        for (int i=0; i<sLenght; i++){
            foreach (Material mat in sRenderers[i].materials) {
                mat.shader = Shader.Find(mat.shader.name.Replace("Car","Opponent"));
            }
        }
        
        // The ID is cached only here, so opacity is wired up only for cars that went through this
        // method.
        opponentOpacityShaderID = Shader.PropertyToID("_OpponentOpacity"); 
        SetOpacity(1f);
    }
#endregion

#region car
    /// <summary>
    /// Colours every material whose name contains "body" on every mesh renderer. Unlike the
    /// opponent path, gloss comes straight from the colour entry.
    /// </summary>
    public void SetBodyColor(CarBodyColor color) {
        MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();
        int length = renderers.Length;

        for (int i=0; i<length; i++){
            foreach (Material mat in renderers[i].materials) {
                if (mat.name.Contains("body")) {
                    mat.SetColor("_Color", color.baseColor);
                    mat.SetColor("_SpecColor", color.rimColor);
                    mat.SetFloat("_Reflection", color.reflection);
                    mat.SetFloat("_Gloss", color.gloss);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same "0" folder convention as SetOpponentShaders. A real decal also tiles its
    /// texture decal.tile times along both axes.
    /// </summary>
    public void SetBodyDecal(CarDecal decal) {
        MeshRenderer[] renderers = this.GetComponentsInChildren<MeshRenderer>();
        int length = renderers.Length;

        for (int i=0; i<length; i++){
            foreach (Material mat in renderers[i].materials) {
                if (mat.name.Contains("body")) {
                    if(decal.folder=="0"){
                        mat.shader = bodyShader;
                    } else {
                        mat.shader = bodyWithDecalShader;
                        mat.SetTexture("_DecalTex",Resources.Load("Decals/"+decal.folder+"/decal") as Texture2D);
                        mat.SetTextureScale("_DecalTex",new Vector2(decal.tile,decal.tile));
                        mat.SetColor("_DecalColor",decal.color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Replaces the model in every wheel container with a fresh instance of the tire prefab and
    /// collects its animated parts. It must run before SetRims or SetDrivingDinamics touch the
    /// wheel arrays.
    /// </summary>
    public void SetTires(CarTire tire) {

        // Load tire resource
        string tireResource = "Tires/" + tire.folder + "/model";
        GameObject tireGameObject = Resources.Load(tireResource) as GameObject;
        // Sets the layer on the loaded prefab itself, so every instance made from it below starts
        // on the "Car" layer.
        tireGameObject.layer = LayerMask.NameToLayer("Car");

        wheels = new Transform[wheelContainers.Length];
        wheelRims = new Transform[wheelContainers.Length];
        wheelBlurs = new Transform[wheelContainers.Length];

        // Instantiate tires
        for(int i=0; i<wheelContainers.Length; i++) {
            // The three wheel arrays are recreated above with one slot per container, so index i
            // matches container i here and in SetDrivingDinamics.
            Transform tireContainer = wheelContainers[i];

            // Cleanup tire container
            for(int c = tireContainer.childCount - 1; c >= 0; c--) {
                // Walks backwards because children are removed by index. Destroy only takes effect
                // at the end of the frame, which does not matter here since the lookups below
                // search only the new model.
                Destroy(tireContainer.GetChild(c).gameObject);
            }

            // Instantiate on container
            GameObject tireModel = Instantiate(tireGameObject);
            tireModel.transform.parent = tireContainer;

            // Configure local values
            tireModel.transform.localScale = tireContainer.localPosition.y / 0.646f * 2 * Vector3.one;
            // Scale follows the container's height: a container at y 0.323 gives 0.323 / 0.646 × 2
            // = 1.
            tireModel.transform.localPosition = Vector3.zero;
            tireModel.transform.localEulerAngles = Vector3.zero;

            // Original car
            originalTireHeight = tireModel.transform.position.y;

            // Get wheels for animation
            wheels[i] = tireModel.transform.Find("orbit");
            wheelRims[i] = tireModel.transform.Find("orbit").Find("rim");
            wheelBlurs[i] = tireModel.transform.Find("orbit").Find("blur");
        }
    }

    /// <summary>
    /// Editor-only outline drawn while the object is selected. It looks the car up by the model
    /// field and draws a 1.5-high box of carData's size in the object's local space, offset
    /// sideways to match rect.
    /// </summary>
    void OnDrawGizmosSelected() {
        CarData carData = AllCarsController.GetCarWithModel(model);
        if (carData != null) {
            // Draw a cube around trigger collider
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(new Vector3(rect.center.x - transform.position.x, 0.75f ,0f), new Vector3(carData.size.x, 1.5f, carData.size.y));
        }
    }
#endregion

#region settings

    /// <summary>
    /// The subscription is paired with OnDisable, so a disabled or destroyed car no longer receives
    /// quality changes.
    /// </summary>
    void OnEnable() {
        DataController.qualityChanged += QualityChanged;
    }

    void OnDisable() {
        DataController.qualityChanged -= QualityChanged;
    }

    /// <summary>
    /// Does nothing when no GameController exists. Only the player car can show mirrors, and only
    /// at quality levels above 1.
    /// </summary>
    void QualityChanged(int level) {
        if (GameController.instance != null) {
            if (carType == CarType.PLAYER) {
                SetMirrors(level > 1);
            } else {
                SetMirrors(false);
            }
        }
    }
#endregion
#region preparation
    // Use this for initialization
    private void PrepareForGame() {
        // Configure variables
        inGame = true;
        // The axles are unparented here so they move freely in world space. If they stayed
        // children, moving carTransform to their midpoint each update would drag them along.
        carTransform = transform;
        frontAxle.parent = null;
        rearAxle.parent = null;
        // Measured once from the prefab layout. Every later rear-axle placement keeps exactly this
        // gap.
        axleDistance = Vector3.Distance(frontAxle.position, rearAxle.position);
        currentStrafeSpeed = 1f;

        // roadWidth is the reach from the road centre to either edge. Subtracting halfWidth lets
        // the car's side, not its centre, stop at the edge in CheckRoadCollission.
        availableRoadWidth = roadWidth - halfWidth;

        // In story mode the start lane depends on the traffic direction setting (lane 2 or lane
        // 1); every other mode starts in lane 2.
        if (ApplicationController.currentGameType == GameType.Story) {
            startLaneIndex = DataController.instance.trafficDirRight ? 2 : 1;
        }
        else {
            startLaneIndex = 2;
        }

        // Get car renderers
        renderers = this.GetComponentsInChildren<MeshRenderer>();
        
        soundController = SoundController.instance;
        // Only the player car plays an engine sound. Opponents never touch the sound controller's
        // engine.
        if (carType == CarType.PLAYER) {
            soundController.setCarEngineSound(carData.engineSound, transform);
            soundController.startCarEngineSound();
            soundController.fadeInCarEngineVolume();
        }

        // Example: maxEngineGear 5 and upgradedTopSpeed 300 give 7 entries spaced 300 / 6 = 50
        // apart: 0, 50, 100 … 300. Gear 1 then spans 50–100 and gear 5 ends at the top speed. With
        // one gear or fewer, only entries 1 and 2 are set, to 20 and the top speed.
        speedAtGears = new float[cachedCarData.maxEngineGear + 2];

        if (cachedCarData.maxEngineGear > 1) {
            for (int i = 0; i < speedAtGears.Length; i++) {
                speedAtGears[i] = i * (cachedCarData.upgradedTopSpeed / (cachedCarData.maxEngineGear + 1));
            }
        } else {
            speedAtGears[1] = 20f;
            speedAtGears[2] = cachedCarData.upgradedTopSpeed;
        }

        // Outside multiplayer the car starts at the first gear's lower bound (50 in the example
        // above); multiplayer keeps baseSpeed at 20.
        if (ApplicationController.currentGameType != GameType.Multiplayer) {
            baseSpeed = speedAtGears[1];
        }
        currentSpeed = baseSpeed;
        
        // Each muzzle container gets both a muzzle-flash particle system and an exhaust, each
        // zeroed onto the container.
        muzzleParticleSystems = new ParticleSystem[muzzleContainers.Length];
        exhaustControllers = new ExhaustController[muzzleContainers.Length];

        for(int i=0; i<muzzleContainers.Length; i++) {
            GameObject muzzle = (GameObject)Instantiate(Resources.Load("Effects/muzzle"));
            muzzle.transform.SetParent(muzzleContainers[i]);
            muzzle.transform.localPosition = Vector3.zero;
            muzzle.transform.localRotation = Quaternion.identity;
            muzzleParticleSystems[i] = muzzle.GetComponent<ParticleSystem>();

            GameObject exhaust = (GameObject)Instantiate(Resources.Load("Effects/exhaust"));
            exhaust.transform.SetParent(muzzleContainers[i]);
            exhaust.transform.localPosition = Vector3.zero;
            exhaust.transform.localRotation = Quaternion.identity;
            exhaustControllers[i] = exhaust.GetComponent<ExhaustController>();
        }

        SetLights(ApplicationController.currentWeatherType == WeatherType.Night);
        // State 0 shows the rims and hides the blurs, which matches runningState's initial 0.
        SetRims(0);
        // Applies the current quality level now, since the qualityChanged event only reports later
        // changes.
        QualityChanged(DataController.instance.qualityLevel);

    }

    /// <summary>
    /// State 0 shows only rims, 1 shows rims and blurs, and 2 shows only blurs; FixedUpdate picks
    /// the state from speed.
    /// </summary>
    public void SetRims(int state) {
        for(int i=0; i<wheelRims.Length; i++) {
            wheelRims[i].gameObject.SetActive(state < 2);
            wheelBlurs[i].gameObject.SetActive(state > 0);
        }
    }

    public void SetLights(bool state) {
        if(headlight != null) {
            headlight.SetActive(state);
        }
    }

    public void SetStopLights(bool state) {
        stoplight.SetActive(state);
        glows.SetActive(state);
    }

    public void SetMirrors(bool state) {
        if(mirrors != null) {
            mirrors.SetActive(state);
        }
    }

    // Driver model
    public RiderController SetRider() {
        // Parents the rider to bodyTransform so it tilts with the body. It then binds the BipedIK
        // solver targets to named children of bodyTransform and steeringTransform, so the hands
        // follow the steering wheel, and hands the same pivots to the RiderController.
        GameObject riderModel = (GameObject)Instantiate(Resources.Load("Driver/Rider"));
        riderModel.transform.SetParent(bodyTransform);
        riderModel.transform.localScale = Vector3.one;
        riderModel.transform.localPosition = Vector3.zero;
        riderModel.transform.localRotation = Quaternion.identity;

        RootMotion.FinalIK.BipedIK ik = riderModel.GetComponent<RootMotion.FinalIK.BipedIK>();

        // Spine
        ik.solvers.spine.target = bodyTransform.Find("spineIK");
        // The spine follows its target only at 30% weight, while hands, feet and look-at use full
        // weight.
        ik.solvers.spine.SetIKPositionWeight(0.3f);
        ik.solvers.spine.tolerance = 0.5f;
        ik.solvers.spine.useRotationLimits = true;

        // Right hand
        ik.solvers.rightHand.target = steeringTransform.Find("rightHandIK");
        ik.solvers.rightHand.SetIKPositionWeight(1f);
        ik.solvers.rightHand.SetIKRotationWeight(1f);
        ik.solvers.rightHand.bendModifierWeight = 0.5f;

        // Left hand
        ik.solvers.leftHand.target = steeringTransform.Find("leftHandIK");
        ik.solvers.leftHand.SetIKPositionWeight(1f);
        ik.solvers.leftHand.SetIKRotationWeight(1f);
        ik.solvers.leftHand.bendModifierWeight = 0.5f;

        // Lookat
        ik.solvers.lookAt.target = bodyTransform.Find("lookIK");
        ik.solvers.lookAt.SetIKPositionWeight(1f);
        ik.solvers.lookAt.bodyWeight = 0.1f;
        ik.solvers.lookAt.headWeight = 1f;
        ik.solvers.lookAt.eyesWeight = 0.5f;

        // Right foot
        ik.solvers.rightFoot.target = bodyTransform.Find("rightFootIK");
        ik.solvers.rightFoot.SetIKPositionWeight(1f);
        ik.solvers.rightFoot.SetIKRotationWeight(1f);
        ik.solvers.rightFoot.bendModifierWeight = 0.5f;
        // The feet bend toward their target's orientation, the same as the half-weighted bend
        // setting on the hands.
        ik.solvers.rightFoot.bendModifier = RootMotion.FinalIK.IKSolverLimb.BendModifier.Target;

        // Left foot
        ik.solvers.leftFoot.target = bodyTransform.Find("leftFootIK");
        ik.solvers.leftFoot.SetIKPositionWeight(1f);
        ik.solvers.leftFoot.SetIKRotationWeight(1f);
        ik.solvers.leftFoot.bendModifierWeight = 0.5f;
        ik.solvers.leftFoot.bendModifier = RootMotion.FinalIK.IKSolverLimb.BendModifier.Target;

        // The RiderController gets this car and the same named pivots, which must exist under
        // bodyTransform.
        riderController = riderModel.GetComponent<RiderController>();
        riderController.carController = this;
        riderController.pelvisPivot = bodyTransform.Find("pelvisPos");
        riderController.spinePivot = bodyTransform.Find("spineIK");
        riderController.leftFootPivot = bodyTransform.Find("leftFootIK");
        riderController.rightFootPivot = bodyTransform.Find("rightFootIK");
        riderController.lookatPivot = bodyTransform.Find("lookIK");
        riderController.camPivot = camPivot;

        return riderController;
    }

    /// <summary>
    /// Loops over the controllers created in PrepareForGame, so it cannot be called before that.
    /// </summary>
    public void TurnExhaustOn() {
        foreach(ExhaustController exhaustController in exhaustControllers) {
            exhaustController.TurnOn();
        }
    }

    public void TurnExhaustOff() {
        foreach(ExhaustController exhaustController in exhaustControllers) {
            exhaustController.TurnOff();
        }
    }
    #endregion

    #region physics

    /// <summary>
    /// Handles continued contact with an AI car. Side contact pushes the car back out and slows it.
    /// Front contact in play or a scenario, while not crashed or blinking, starts another 0.5 s
    /// SMALL_HIT timer, caps speed one below the AI's, never below 0 (80 behind an AI at 60 gives
    /// 59), and keeps the nose behind the AI's tail.
    /// </summary>
    public void AIColliderStay(CollisionType collisionType, AIController aiController) {  
        if (collisionType == CollisionType.RIGHT) {
            HandleRightSideHit(aiController); 
        }
        else if (collisionType == CollisionType.LEFT) {
            HandleLeftSideHit(aiController);
        }
        else if (collisionType == CollisionType.FRONT) {
            if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.SCENARIO) {    
                if (carStatus != CarStatus.CRASHED && carStatus != CarStatus.BLINKING) {
                   
                    StartCoroutine(HandleFrontSideHit(aiController)); 

                    // Limit car speed to ai speed
                    currentSpeed = Mathf.Max(0, Mathf.Min(currentSpeed, aiController.speed - 1)); // Attempt soft bump collide
                    
                    // With the AI at z 100 and both half-lengths 2, the car's z is held at 96 or
                    // less, so the two rectangles stop overlapping.
                    Vector3 carPos = carTransform.position;
                    carPos.z = Mathf.Min(carPos.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);
                    carTransform.position = carPos;
                }     
            }
        } 
    }

    /// <summary>
    /// Only a soft-bump status is cleared here; CRASHED and BLINKING survive leaving the collider.
    /// </summary>
    public void AIColliderExit() {
        currentStrafeSpeed = 1f;

        if (carStatus == CarStatus.SMALL_HIT) {
            carStatus = CarStatus.NORMAL;
        }
    }

    /// <summary>
    /// Sorts a new contact into a hard or soft collision. The safe speed gap shrinks as the car
    /// gets faster: at 150 it is (200 − 150) × 0.3 = 15, at 100 or below it caps at 30, and from
    /// about 197 up it floors at 1.
    /// </summary>
    public void AIColliderEnter(CollisionType collisionType, AIController aiController) {  
        float aiSpeed = aiController.speed;
        float speedDiff = currentSpeed - aiSpeed;
        float maxSafeSpeedDiff = Mathf.Clamp((200f - currentSpeed) * 0.3f, 1f, 30f);

        // Collide with other car
        if (carStatus == CarStatus.NORMAL) {

            // Reacts only while the car is NORMAL and the game is in play, starting or in a
            // scenario; any other status ignores the contact.
            if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.STARTING || GameController.gameStatus == GameStatus.SCENARIO) {    
                
                bool isAISameDirection = aiController.isSameDirection;

                // Oncoming traffic, police cars and closing faster than the safe gap all count as
                // hard hits. Hard side hits only play a crash particle on that side.
                if (!isAISameDirection || speedDiff >= maxSafeSpeedDiff || aiController.type == AIType.POLICE) {
                    if (collisionType == CollisionType.RIGHT) {
                        GameController.instance.playCrashParticleAtPos(transform.position + halfWidth * (Vector3.right) + Vector3.up, true);
                    }
                    else if (collisionType == CollisionType.LEFT) {
                        GameController.instance.playCrashParticleAtPos(transform.position - halfWidth * (Vector3.right) + Vector3.up, true);
                    }

                    else {
                        
                        // Front, back and any other type of hard hit count as a real crash.
                        // Outside a scenario it is recorded, the broken glass appears on the side
                        // of the AI car, and in a scenario the car is marked CRASHED and the
                        // scenario ends at this position.
                        if(GameController.gameStatus != GameStatus.SCENARIO){
                            // Record crash with other car
                            GameController.instance.recordCrash(collisionType, aiController, true);
                            GameController.instance.playerMadeCrash(collisionType);
                            GameController.instance.playCrashParticleAtPos(transform.position + halfLength * (Vector3.forward) + Vector3.up, true);
                            
                            // The glass breaks on the left when the AI car is left of the player's
                            // car.
                            if (aiController.aiTransform.position.x < carTransform.position.x) {
                                InGameController.instance.displayBrokenGlass(true);
                            } else {
                                InGameController.instance.displayBrokenGlass(false);
                            } 
                        } else {
                            carStatus = CarStatus.CRASHED;
                            ScenarioController.instance.endScenario(carTransform.position);
                        }

                        soundController.playFromPool(AudioType.CRASH);
                        
                        // Reduce speed according to collision type
                        if (aiController.isSameDirection) {
                            // Matching a same-direction car's speed loses the closing speed. A
                            // negative value against oncoming traffic is clamped to 0 by
                            // UpdatePlayer, so the car stops.
                            currentSpeed = aiSpeed;
                        } else {
                            currentSpeed = -aiSpeed;
                        }

                        soundController.fadeOutCarEngineVolume();
                    }
                }

                // Low speed diff, soft collision
                else {
                    // Soft side contacts cost no speed: they sound the AI's horn and record a
                    // non-fatal crash, except for sport AIs in racing mode and during scenarios.
                    if (speedDiff < maxSafeSpeedDiff) {
                        if (collisionType == CollisionType.RIGHT) {
                            if (!aiController.isCrashed) {
                                soundController.playFromPool(aiController.hornType);
                                soundController.playFromPool(AudioType.HIT);
                    
                                if (ApplicationController.currentGameType != GameType.Racing || aiController.type != AIType.SPORT) {
                                    if (GameController.gameStatus != GameStatus.SCENARIO) {
                                        GameController.instance.recordCrash(collisionType, aiController, false);
                                    }
                                }
                            }
                            
                            // Nothing should happen since the other car will crash
                        }

                        else if (collisionType == CollisionType.LEFT) {
                            if (!aiController.isCrashed) {
                                soundController.playFromPool(aiController.hornType);
                                soundController.playFromPool(AudioType.HIT);
                    
                                if (ApplicationController.currentGameType != GameType.Racing || aiController.type != AIType.SPORT) {
                                    if (GameController.gameStatus != GameStatus.SCENARIO) {
                                        GameController.instance.recordCrash(collisionType, aiController, false);
                                    }
                                }
                            }
                            // Nothing should happen since the other car will crash
                        }

                        // Attempt soft bump collide
                        else if (collisionType == CollisionType.FRONT) {
                            // A soft front bump takes the AI speed minus half the closing speed,
                            // never more than the current speed nor below 0. For example, 70
                            // behind 60 becomes 60 − 5 = 55.
                            carStatus = CarStatus.SMALL_HIT;

                            // Check x position
                            Vector3 carPos = carTransform.position;
                            carPos.z = Mathf.Min(carPos.z, aiController.aiTransform.position.z - aiController.halfLength - halfLength);
                            carTransform.position = carPos;

                            if (!aiController.isCrashed) {
                                // Limit speed
                                currentSpeed = Mathf.Max(0, Mathf.Min(currentSpeed, aiController.speed - (currentSpeed - aiController.speed) * 0.5f));

                                soundController.playFromPool(aiController.hornType);
                                soundController.playFromPool(AudioType.HIT);
                    
                                if (ApplicationController.currentGameType != GameType.Racing || aiController.type != AIType.SPORT) {
                                    if (GameController.gameStatus != GameStatus.SCENARIO) {
                                        GameController.instance.recordCrash(collisionType, aiController, false);
                                    }
                                }
                            }
                        }

                        else if (collisionType == CollisionType.BACK) {
                            // Back collision
                            carStatus = CarStatus.SMALL_HIT;

                            if (!aiController.isCrashed) {
                                soundController.playFromPool(aiController.hornType);
                                soundController.playFromPool(AudioType.HIT);
                    
                                if (ApplicationController.currentGameType != GameType.Racing || aiController.type != AIType.SPORT) {
                                    if (GameController.gameStatus != GameStatus.SCENARIO) {
                                        GameController.instance.recordCrash(collisionType, aiController, false);
                                    }

                                    // A soft hit from behind knocks the AI car out. It is set just
                                    // below the player's speed, shows its stop lights and turns
                                    // depending on which side of it the player is: more than 1
                                    // unit to its right gives yRotation 1, more than 1 unit left
                                    // gives −1, otherwise 0.
                                    aiController.speed = Mathf.Max(0f, currentSpeed - 2);
                                    aiController.isCrashed = true;
                                    aiController.SwitchStops(true);

                                    // Check car position
                                    float diff = carTransform.position.x - aiController.transform.position.x;
                                    if (diff > 1f) {
                                        aiController.yRotation = 1f;
                                    } else if (diff < -1f) {
                                        aiController.yRotation = -1f;
                                    } else {
                                        aiController.yRotation = 0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // Collision

    private void HandleRightSideHit(AIController aiController) {
        // Check x position
        float leftBoundary = aiController.aiTransform.position.x - aiController.halfWidth;
        // The AI car is on the right, so its left edge is a wall: with the AI at x 3 and
        // half-width 1 the edge is at 2, and a car with halfWidth 1 is held at x 1 or less.
        if (frontAxle.position.x + halfWidth > leftBoundary) {
            frontAxle.position = new Vector3(leftBoundary - halfWidth, frontAxle.position.y, frontAxle.position.z);
        }

        // Free strafe speed
        if (InputController.steeringAngle < 0) {
            // Steering left, away from the car on the right, frees the sideways movement; steering
            // straight or into it sets the strafe speed to 0.
            currentStrafeSpeed = 1f;
        } else {
            currentStrafeSpeed = 0f;
        }

        // Lower road limit
        if (GameController.gameStatus == GameStatus.INGAME) {
            // Runs each call while contact lasts, taking about 1.3 speed per second of scraping.
            currentSpeed -= 1.3f * Time.deltaTime;
        }
    }

    /// <summary>
    /// Mirror of HandleRightSideHit: the AI car's right edge keeps the car to its right, and
    /// steering right frees the strafe.
    /// </summary>
    private void HandleLeftSideHit(AIController aiController) {        
        // Check x position
        float rightBoundary = aiController.aiTransform.position.x + aiController.halfWidth;
        if (frontAxle.position.x - halfWidth < rightBoundary) {
            frontAxle.position = new Vector3(rightBoundary + halfWidth, frontAxle.position.y, frontAxle.position.z);
        }

        // Free strafe speed
        if (InputController.steeringAngle > 0) {
            currentStrafeSpeed = 1f;
        } else {
            currentStrafeSpeed = 0f;
        }

        // Lower road limit
        if (GameController.gameStatus == GameStatus.INGAME) {
            currentSpeed -= 1.3f * Time.deltaTime;
        }
    }

    /// <summary>
    /// Holds SMALL_HIT for half a second and then clears it only if nothing else, such as a crash
    /// or blinking, replaced it meanwhile.
    /// </summary>
    private IEnumerator HandleFrontSideHit(AIController aiController) {        
        carStatus = CarStatus.SMALL_HIT;
        yield return new WaitForSeconds(0.5f);
        
        if (carStatus == CarStatus.SMALL_HIT) {
            carStatus = CarStatus.NORMAL;
        }
    }
    #endregion

    #region game
    
    public void RealignPosition(bool resetZ = false) {
        // With resetZ the car goes back to z 0; otherwise it keeps its z and only snaps sideways
        // into the start lane.
        float posZ = resetZ ? 0f : frontAxle.position.z;

        frontAxle.position = new Vector3(TrafficController.instance.getPosXForLane(startLaneIndex, posZ), 0f, posZ);
        frontAxle.rotation = Quaternion.identity;

        float axleZ = (resetZ ? 0 : frontAxle.position.z) - axleDistance;

        // The rear axle gets the lane's x at its own z, so on a curving lane the car lines up with
        // the road rather than being straight along the z axis.
        rearAxle.position = new Vector3(TrafficController.instance.getPosXForLane(startLaneIndex, axleZ), 0f, axleZ);
        rearAxle.rotation = Quaternion.identity;

        carTransform.position = new Vector3(TrafficController.instance.getPosXForLane(startLaneIndex, posZ), 0f, resetZ ? 0f : carTransform.position.z);
    }

    /// <summary>
    /// Puts the car back on the road in its start lane without moving it along it. It starts the
    /// blinking period, restores start speed and first gear, and resets police AIs and the camera.
    /// The engine sound is restarted because crashes and StopCar fade it out.
    /// </summary>
    public void RealignCar() {
        MakeInvulnerable();
        RealignPosition();
        
        currentSpeed = baseSpeed;
        currentStrafeSpeed = 1f;
        currentGear = 1;

        TrafficController.instance.resetAllPoliceAIs();

        CameraController.instance.resetCamera();
        soundController.startCarEngineSound();
    }

    /// <summary>
    /// Returns the car to its start state at z 0. StopAllCoroutines also ends any gear shift and
    /// soft-hit timer, so isChangingGear is cleared explicitly. The light renderers named below are
    /// left as they are.
    /// </summary>
    public void ResetCar() {
        this.StopAllCoroutines();
        this.CancelInvoke();

        int length = renderers.Length;
        for(int i=0; i<length; i++) {
            // Ignores childs that needs to be hidden
            if (renderers[i].gameObject.name != "light_ground" && renderers[i].gameObject.name != "far_lights" && renderers[i].gameObject.name != "stop_left" && renderers[i].gameObject.name != "stop_right" && renderers[i].gameObject.name != "stop_middle") {
                renderers[i].enabled = true;
            }
        }
        SetStopLights(false);

        RealignPosition(true);
        
        currentSpeed = baseSpeed;
        currentStrafeSpeed = 1f;
        currentLaneIndex = startLaneIndex;
        currentGear = 1;
        isChangingGear = false;
        steeringAngle = 0f;
        
        currentBlinkDuration = 0f;
        totalBlinkDuration = 0f;
        totalDistance = 0f;
        totalGasDuration = 0f;
        // Clearing both samples makes UpdateOpponent read the recorded track from its next unread
        // entry again.
        previousCarPositionData = nextCarPositionData = null;

        totalGasPressedDuration = 0f;
        totalNitroPressedDuration = 0f;
        carStatus = CarStatus.NORMAL;

        CameraController.instance.resetCamera();
    }

    /// <summary>
    /// The blinking itself is driven frame by frame in SetDrivingDinamics, which calls
    /// MakeVulnerable when the period ends.
    /// </summary>
    private void MakeInvulnerable() {
        carStatus = CarStatus.BLINKING;
        SetStopLights(false);
    }

    /// <summary>
    /// Zeroing the speed also brings the wheels and rims to the slow state on the next FixedUpdate.
    /// </summary>
    public void StopCar() {
        currentSpeed = 0;
        currentStrafeSpeed = 0;
        soundController.fadeOutCarEngineVolume();
    }
    
    /// <summary>
    /// Ends the blinking period: turns the renderers back on, resets both blink timers and the
    /// camera, and returns the car to NORMAL.
    /// </summary>
    private void MakeVulnerable() {
        for(int i = 0; i < renderers.Length; i++) {
            // Ignores childs that needs to be hidden
            if (renderers[i].gameObject.name != "light_ground" && renderers[i].gameObject.name != "far_lights" && renderers[i].gameObject.name != "stop_left" && renderers[i].gameObject.name != "stop_right" && renderers[i].gameObject.name != "stop_middle") {
                renderers[i].enabled = true;
            }
        }

        SetStopLights(true);

        currentBlinkDuration = 0f;
        totalBlinkDuration = 0f;

        CameraController.instance.resetCamera();
        carStatus = CarStatus.NORMAL;      
    }
#endregion

#region update

    /// <summary>
    /// Runs the player or opponent update and then picks the wheel look from speed. For example, 20
    /// is in the 15–30 band, which gives state 1, with rims and blur both visible.
    /// </summary>
    void FixedUpdate() {
        if (!inGame || GameController.gameStatus == GameStatus.PAUSED) {
            return;
        }

        if (carType == CarType.PLAYER) {
            UpdatePlayer();
        } else {
            UpdateOpponent();
        }
        
        // Run state
        
        if (currentSpeed > 30 && runningState != 2) {
            // SetRims is called only when the band changes, using runningState as the last applied
            // value.
            runningState = 2;
            SetRims(runningState);
        } else if (currentSpeed > 15 && currentSpeed <= 30 && runningState != 1) {
            runningState = 1;
            SetRims(runningState);
        } else if (currentSpeed <= 15 && runningState != 0) {
            runningState = 0;
            SetRims(runningState);
        }
    }

    
    /// <summary>
    /// Replays the opponent's recorded track by the race's time, from the end of the countdown: the
    /// car goes between the two samples around it, at its z along the road less the distance that
    /// the road has looped.
    /// </summary>
    private void UpdateOpponent() {
        // The opponent stays in place during the countdown. The replay is timed by the game clock
        // that starts after it.
        if (GameController.gameStatus == GameStatus.STARTING) {
            return;
        }
        MultiplayerConnection.Recorded track = MultiplayerConnection.GameData.MultiplayerData;
        // Consumes samples until the next one lies in the future, so the previous one is the
        // latest past sample. Once the track is used up, the car holds at the last sample because
        // t clamps to 1.
        while ((nextCarPositionData == null || nextCarPositionData.time <= GameController.gameTime) && track.HasCarPositionDataLeft) {
            previousCarPositionData = nextCarPositionData;
            nextCarPositionData = track.GetNextCarPositionData();
        }
        // Null until at least two samples have been read, so nothing moves before there is a pair
        // to interpolate.
        if (previousCarPositionData == null) {
            return;
        }
        float sampleTime = nextCarPositionData.time - previousCarPositionData.time;
        // Samples at 1.0 s and 1.1 s with the game time at 1.05 give t 0.5. Equal timestamps snap
        // straight to the newer sample.
        float t = sampleTime > 0f ? Mathf.Clamp01((GameController.gameTime - previousCarPositionData.time) / sampleTime) : 1f;
        // Recorded z is absolute (RecordData adds totalDistance). The player's road loop copies
        // its totalDistance into this car, so subtracting it maps the sample onto the current road
        // segment.
        opponentPosition = Vector3.Lerp(previousCarPositionData.position, nextCarPositionData.position, t) - new Vector3(0f, 0f, totalDistance);
        steeringAngle = Mathf.Lerp(previousCarPositionData.steeringAngle, nextCarPositionData.steeringAngle, t);
        if (sampleTime > 0f) {
            // For example, 3 units of z in 0.1 s gives 30 / 0.36 ≈ 83.3, which drives the wheel
            // spin and rim state.
            currentSpeed = (nextCarPositionData.position.z - previousCarPositionData.position.z) / sampleTime / speedFactor;
        }

        frontAxle.position = new Vector3(opponentPosition.x, LevelController.instance.getPosY(opponentPosition.z), opponentPosition.z);
        // The rear axle is aimed from its old position before being moved, so it trails along the
        // front axle's path as in UpdatePlayer.
        rearAxle.LookAt(frontAxle);
        Vector3 rearAxlePos = rearAxle.rotation * new Vector3(0f, 0f, -axleDistance) + frontAxle.position;
        rearAxlePos.y = LevelController.instance.getPosY(rearAxlePos.z);
        rearAxle.position = rearAxlePos;
        carTransform.position = (frontAxle.position + rearAxle.position) / 2;
        carTransform.LookAt(frontAxle);

        SetDrivingDinamics();
    }


    /// <summary>
    /// One physics step for the player. It applies steering, brakes, gas, nitro and friction to
    /// currentSpeed, shifts gears and moves the axles and body. It then runs wheel and blink
    /// animation, road loop and edge checks, sound, scoring and multiplayer recording.
    /// originalSpeed, the speed before this step, drives the top-speed rule, body pitch and engine
    /// pitch.
    /// </summary>
    private void UpdatePlayer() {
        // Store speed before any changes
        float originalSpeed = currentSpeed;
        // Steering is weaker at speed: at 60 the factor is 30 / 60 = 0.5, so full input gives
        // 12.5°. At speed 0 the division gives infinity, which clamps to full steering.
        bool isDrifting = false;

        if (GameController.gameStatus == GameStatus.INGAME || GameController.gameStatus == GameStatus.SCENARIO) {

            // Steering
            float steeringFactor = Mathf.Clamp(30 / Mathf.Abs(currentSpeed), 0.05f, 1f);
            // Clamp steering angle
            steeringAngle = Mathf.Clamp(InputController.steeringAngle * steeringFactor, -1f, 1f) * 25f;

            // Brakes
            if (InputController.isBrakePressed) {
                // Braking removes 200 speed per second and breaks the current gas stretch.
                totalGasDuration = 0;
                currentSpeed -= Time.deltaTime * 200;
                SetStopLights(true);
            }
            // Gas
            else if (InputController.isGasPressed || GameController.isNitroDown) {

                // Nitro alone counts as pressing gas, and an active nitro quadruples acceleration.
                totalGasDuration += Time.deltaTime;
                maxGasDuration = Mathf.Max(maxGasDuration, totalGasDuration);

                float nitroStatus = GameController.isNitroActive ? 4 : 1;

                // Steering past 1° above second gear counts as a drift, which halves the gain
                // below.
                if (currentGear > 2 && Mathf.Abs(steeringAngle) > 1f){
                    isDrifting = true;
                }

                if (!isChangingGear) {
                    // Not braking or changing gear
                    SetStopLights(false);

                    // First gear gets the full upgraded acceleration. Gear g divides it by g + g /
                    // 2 in integer maths: gear 2 by 3, gear 3 by 4, gear 5 by 7.
                    if (currentGear == 1) {
                        currentSpeed += (Time.deltaTime * cachedCarData.upgradedAcceleration * nitroStatus);
                    }
                    
                    else if(currentGear > 1) {
                        if (isDrifting) {
                            currentSpeed += (Time.deltaTime * (cachedCarData.upgradedAcceleration/(currentGear+(currentGear/2))) * 0.5f * nitroStatus);    
                        } else {
                            currentSpeed += (Time.deltaTime * (cachedCarData.upgradedAcceleration/(currentGear+(currentGear/2))) * nitroStatus);
                        }
                    }

                    // Without nitro, gas can reach the top speed but not pass it. If the car is
                    // already above it, for example after nitro ends, gas adds nothing and
                    // friction brings it down. Active nitro allows up to 50 over the top speed.
                    if (GameController.isNitroActive == false) {
                        if (originalSpeed <= cachedCarData.upgradedTopSpeed && currentSpeed > cachedCarData.upgradedTopSpeed) {
                            currentSpeed = cachedCarData.upgradedTopSpeed;
                        } else if (originalSpeed > cachedCarData.upgradedTopSpeed) {
                            currentSpeed = originalSpeed;
                        }
                    }
                    else {
                        currentSpeed = Mathf.Min(currentSpeed, cachedCarData.upgradedTopSpeed + 50f);
                    }
                }
            }
            else {
                totalGasDuration = 0;
                SetStopLights(false);
            }

            // Update pressed gas duration
            if (InputController.isGasPressed || GameController.isNitroDown) {
                if (!GameController.isNitroActive) {
                    totalGasPressedDuration += Time.deltaTime;
                } else {
                    totalNitroPressedDuration += Time.deltaTime;
                }
            }
            
        } // end ingame

        // Friction of 5 per second applies only in play, not during scenarios or gear changes.
        if (GameController.gameStatus == GameStatus.INGAME) {
            if (!isChangingGear && currentSpeed > 0) {
                currentSpeed -= 5 * Time.deltaTime;
            }

        }

        // Shifts up once speed passes the current gear's upper bound. At the top gear the gear
        // stays, but the RPM drop and muzzle flash still play.
        if (currentSpeed > speedAtGears[currentGear + 1]) {
            if (currentGear < cachedCarData.maxEngineGear) {
                currentGear++;
            }
            StartCoroutine(GearUp(RpmForSpeed()));
            PlayMuzzle();
        }

        // Shifting down waits 20 below the gear's lower bound. With bounds at 100 for gear 3, the
        // car drops to gear 2 below 80, so it does not flicker between gears near a boundary.
        if (currentSpeed < speedAtGears[currentGear] - 20) {
            if (currentGear > 1){
                currentGear--;
                StartCoroutine(GearDown(RpmForSpeed()));
                PlayMuzzle();
            }
        }

        if(!isChangingGear) {
            currentRPM = RpmForSpeed();
        }
        // Every negative speed set by brakes or head-on crashes ends here as 0.
        currentSpeed = Mathf.Max(currentSpeed, 0);

        // For animation purposes around X axis
        acceleration = Mathf.Lerp(acceleration, Mathf.Clamp((currentSpeed - originalSpeed)/(Time.deltaTime*100), -1f, 1f), Time.deltaTime * 5f);

        // Current rotation
        frontAxle.rotation = Quaternion.Euler(rearAxle.eulerAngles.x, rearAxle.eulerAngles.y + steeringAngle, rearAxle.eulerAngles.z);
        // The front axle is yawed by the steering angle relative to the rear axle and moved along
        // its own facing. This turns the car about its rear axle.
        frontAxle.Translate(0, 0, currentSpeed * speedFactor * Time.deltaTime, Space.Self);
        frontAxle.position = new Vector3(frontAxle.position.x, LevelController.instance.getPosY(frontAxle.position.z), frontAxle.position.z);
        // The rear axle first aims at the front axle's new spot and is then set exactly
        // axleDistance behind it along that line. The wheelbase stays constant and the rear
        // follows the front like a trailer.
        rearAxle.LookAt(frontAxle);
        
        Vector3 rearAxlePos = rearAxle.rotation * new Vector3(0f, 0f, -axleDistance) + frontAxle.position;
        rearAxlePos.y = LevelController.instance.getPosY(rearAxlePos.z);
        rearAxle.position = rearAxlePos;

        // Animation around Z axis
        zRotationAngle = steeringAngle * Mathf.Clamp(currentSpeed / 150, 0f, 0.7f);

        // Target rotation based on acceleration and steering
        targetRotation = Quaternion.Euler(acceleration * -1.7f, 0f, zRotationAngle); 
        
        // Body lerp
        bodyTransform.localRotation = Quaternion.Lerp(bodyTransform.localRotation, targetRotation, Time.deltaTime * 20);

        // Car transform
        carTransform.position = (frontAxle.position + rearAxle.position) / 2;
        // The body sits midway between the axles and faces the front one, so it follows both their
        // heading and the road's slope.
        carTransform.LookAt(frontAxle);

        SetDrivingDinamics();
        CheckRoadCollission();

        if (inGame) {
            // Engine pitch uses RPM as a fraction of maxRPM. Wind volume is 0 up to speed 75 and
            // reaches its cap of 0.5 at 150.
            soundController.setCarEngineSoundPitch(currentRPM/maxRPM, currentGear, originalSpeed < currentSpeed);
            soundController.setWindSoundVolume(Mathf.Clamp(currentSpeed / 150 - 0.5f, 0, 0.5f));

            // Recording
            SetDrivingValues();
            RecordData();
        }
    }

    /// <summary>
    /// Updates the score counters each player step. Time at 100 or more counts as high-speed time,
    /// and in two-way story roads time over the centre line counts as wrong-lane time.
    /// </summary>
    private void SetDrivingValues() {
        if(currentSpeed >= 100f) {
            GameController.finalHighspeedDuration += Time.deltaTime;
        }

        // Calculate opposite lane duration
        if (ApplicationController.currentGameType == GameType.Story && ApplicationController.currentLaneType == LaneType.Twoway) {
            // The oncoming side depends on the traffic direction. There is a 0.5 dead zone on
            // either side of x 0 before the car counts as being in the opposite lane.
            bool isDrivingInOppositeLane = false;
            if (DataController.instance.trafficDirRight) {
                if (carTransform.position.x < -0.5f) {
                    isDrivingInOppositeLane = true;
                }
            }
            if (!DataController.instance.trafficDirRight) {
                if (carTransform.position.x > 0.5f) {
                    isDrivingInOppositeLane = true;
                }
            }
            
            if (isDrivingInOppositeLane) {
                GameController.currentOppositeLaneDuration += Time.deltaTime;
                GameController.finalWrongLaneDuration += Time.deltaTime;
            } else {
                // Only the current streak resets when the car leaves the opposite lane; the final
                // total keeps growing.
                GameController.currentOppositeLaneDuration = 0f;
            }
        }

        // Penalty count
        if (currentSpeed > 60f) {
            // Grows with the cube of speed and is added per physics step, not per second. At 100
            // this adds 1 each step, at 200 it adds 8.
            GameController.selfScore += currentSpeed * currentSpeed * currentSpeed * Mathf.Pow(10, -6) * Time.timeScale;
        }
    }
    
    /// <summary>
    /// Animates the steering wheel, front-wheel yaw and wheel spin for both car types. For the
    /// player only, it also runs the invulnerability blink, finds the current lane and loops the
    /// road.
    /// </summary>
    private void SetDrivingDinamics() {
        // Ten degrees of wheel per degree of steering, capped at a half turn: 12.5° steering gives
        // −125, clamped to −90.
        steeringTransform.localRotation = Quaternion.Euler(steeringTransform.localEulerAngles.x, steeringTransform.localEulerAngles.y, Mathf.Clamp(steeringAngle * -10, -90, 90));

        wheelContainers[0].localEulerAngles = new Vector3(0f, steeringAngle, 0f);
        wheelContainers[1].localEulerAngles = new Vector3(0f, 180 + steeringAngle, 0f);

        // Each step spins the wheels by currentSpeed × Time.deltaTime × Mathf.Rad2Deg degrees.
        // Wheels 0 and 2 turn one way and the others the opposite way.
        Vector3 wheelRotation = Vector3.right * (currentSpeed * 1 * Time.deltaTime * Mathf.Rad2Deg);
        Vector3 invertWheelRotation = Vector3.left * (currentSpeed * 1 * Time.deltaTime * Mathf.Rad2Deg);

        for(int i=0; i<wheels.Length; i++) {
            if((i == 0) || (i == 2)) {
                wheels[i].Rotate(wheelRotation);
            } else {
                wheels[i].Rotate(invertWheelRotation);
            }
        }

        if (carType == CarType.PLAYER) {
            // Headlight if abstract logic
            if (carStatus == CarStatus.BLINKING) {

                // Each time more than 0.1 s has passed, every renderer is toggled, except the
                // lights that ResetCar keeps hidden. MakeVulnerable turns them back on after one
                // second.
                if (currentBlinkDuration > singleblinkDuration) {
                    int length = renderers.Length;
                    for (int i=0; i<length; i++) {
                        if (renderers[i].gameObject.name != "light_ground" && renderers[i].gameObject.name != "far_lights" && renderers[i].gameObject.name != "stop_left" && renderers[i].gameObject.name != "stop_right" && renderers[i].gameObject.name != "stop_middle") {
                            renderers[i].enabled = !renderers[i].enabled;
                        }
                    }

                    currentBlinkDuration = 0f;
                }

                currentBlinkDuration += Time.deltaTime;
                totalBlinkDuration += Time.deltaTime;

                // No longer invulnerable
                if (totalBlinkDuration >= invulnerableDuration) {
                    // The toggle check runs before the timers advance, so the first toggle comes
                    // one interval after blinking starts.
                    MakeVulnerable();
                }
            }

            // Calculate lane position
            int lanesLength = TrafficController.lanePositions.Length;
            for (int i=0; i<lanesLength; i++) {
                // A lane matches when the front axle is within 1.875 of its centre at the axle's
                // z. The first match wins, and if none matches the previous index is kept.
                if (frontAxle.position.x > (TrafficController.instance.getPosXForLane(i, frontAxle.position.z) - 1.5f * 1.25f)) {
                    if (frontAxle.position.x < (TrafficController.instance.getPosXForLane(i, frontAxle.position.z) + 1.5f * 1.25f))
                    {
                        currentLaneIndex = i;
                        break;
                    }
                }
            }

            // Move environment and road
            float roadLength = LevelController.instance.levelLength; 
            // Past the level end plus 20, everything moves back by the level length and
            // totalDistance grows by the same amount. Traffic and camera shift too, so relative
            // positions do not change. For example, with a length of 500, z 520 becomes 20.
            if (frontAxle.position.z >= roadLength + 20) {
                totalDistance += roadLength;
                frontAxle.position = new Vector3(frontAxle.position.x, frontAxle.position.y, frontAxle.position.z - roadLength);
                rearAxle.position = new Vector3(rearAxle.position.x, rearAxle.position.y, rearAxle.position.z - roadLength);
                carTransform.position = new Vector3(carTransform.position.x, carTransform.position.y, carTransform.position.z - roadLength);
                
                CameraController.instance.goToStart(roadLength);
                TrafficController.instance.moveTraffic(roadLength);

                if (ApplicationController.currentGameType == GameType.Racing)   {
                    // In non-elimination races, once less than one level length remains, the
                    // finish line is placed at the remaining distance along the new segment.
                    if (RacingController.instance.currentRace.raceMode != RaceMode.Elimination && RacingController.instance.currentRace.distance - totalDistance < roadLength) {
                        float currentDistance = RacingController.instance.currentRace.distance - totalDistance;
                        GameController.instance.showFinishLine(new Vector3(TrafficController.instance.getPosX(currentDistance), TrafficController.instance.getPosY(currentDistance), currentDistance));
                    }
                }
                else if (ApplicationController.currentGameType == GameType.Multiplayer)   {
                    GameController.opponentController.totalDistance = totalDistance;
                    // The target distance is in the units getDistance reports, hence × 1000. The
                    // opponent's totalDistance is synced first so its replay lines up with this
                    // segment.
                    if (MultiplayerConnection.SelectedRoomType.TargetDistance*1000 - totalDistance < roadLength) {
                        float currentDistance =  MultiplayerConnection.SelectedRoomType.TargetDistance*1000 - totalDistance;
                        GameController.instance.showFinishLine(new Vector3(TrafficController.instance.getPosX(currentDistance), TrafficController.instance.getPosY(currentDistance), currentDistance));
                    }
                }
            }
        }
    }

    // Record snapshot
    // Constant rate will ignore frame rate variations, but CPU heavy  
    // Variable rate will be faster, more frames per second, but will use CPU resources
    // Using variable rate
    public void RecordData() {
        // Send data to opponent only every 100ms
         if(ApplicationController.currentGameType == GameType.Multiplayer && GameController.isRecording && lastPositionSend < Time.time - 0.1f){
            // Each sample appends five floats in this order: game time, x, absolute z, steering
            // angle and score. Adding totalDistance keeps z correct across road loops.
            lastPositionSend = Time.time;
            GameController.multiplayerDataCar.Add(GameController.gameTime);
            GameController.multiplayerDataCar.Add(frontAxle.position.x);
            GameController.multiplayerDataCar.Add(frontAxle.position.z + totalDistance);
            GameController.multiplayerDataCar.Add(steeringAngle);
            GameController.multiplayerDataCar.Add(GameController.selfScore);

        }
    }

    // InGame events
    public Vector3 getPosition() {
        // The body's world position, which sits midway between the two axles.
        return carTransform.position;
    }

    public Transform getHeadPivot() {
        return headPivot.transform;
    }

    public Transform getCamPivot() {
        return camPivot;
    }

    /// <summary>
    /// Absolute distance divided by 1000: totalDistance 1500 with the car at z 250 gives 1.75.
    /// </summary>
    public float getDistance() {
        return (totalDistance + carTransform.position.z) / 1000;
    }

    /// <summary>
    /// Passing true shows interiorContainer and hides exteriorContainer; false does the reverse.
    /// Either container may be missing.
    /// </summary>
    public void HideRider(bool hide = true) {
        if (interiorContainer != null) {
            interiorContainer.gameObject.SetActive(hide);
        }

        if (exteriorContainer != null) {
            exteriorContainer.gameObject.SetActive(!hide);
        }
    }
#endregion

#region collision

    /// <summary>
    /// The car's footprint on the x–z plane used for collisions. It is shifted sideways by tan(body
    /// roll) × 0.3: a 7° roll moves it by about 0.037, and 353° (−7°) moves it the other way.
    /// </summary>
    public Rect rect {
        get {
            // Euler z comes back in the 0–360 range, but tan gives the same value for 353° and
            // −7°, so the shift sign still follows the roll direction.
            float rotatedOffset = Mathf.Tan(bodyTransform.localRotation.eulerAngles.z * Mathf.Deg2Rad) * 0.3f;
            return new Rect(carTransform.position.x - halfWidth - rotatedOffset, carTransform.position.z - halfLength, halfWidth * 2, halfLength * 2);
        }
    }

    /// <summary>
    /// Keeps the front axle within availableRoadWidth of the road centre at its z. canHitRoadSide
    /// fires the sparks and the hit once per contact and re-arms only after the car is fully back
    /// inside both edges.
    /// </summary>
    private void CheckRoadCollission() {
        float roadCenterX = TrafficController.instance.getPosX(frontAxle.position.z);

        if(!canHitRoadSide) {
            if (frontAxle.position.x < roadCenterX + availableRoadWidth) {
                if (frontAxle.position.x > roadCenterX - availableRoadWidth) {
                    GameController.instance.stopSparkParticle();
                    canHitRoadSide = true;
                }
            }
        }

        // On each physics step against the edge the axle is clamped back, but the hit effects and
        // speed loss come only on first contact.
        if (frontAxle.position.x > roadCenterX + availableRoadWidth) {
            frontAxle.position = new Vector3(roadCenterX + availableRoadWidth, frontAxle.position.y, frontAxle.position.z);
            if (canHitRoadSide) {
                GameController.instance.playSparkParticleAtPos(new Vector3(halfWidth, 0.7f, 0), true);
                canHitRoadSide = false;
                HitRoadSide(false);
            }

        } else if (frontAxle.localPosition.x < roadCenterX - availableRoadWidth) {
            // Checks localPosition on this side. The axle has no parent after PrepareForGame, so
            // it equals the world position used on the other side.
            frontAxle.position = new Vector3(roadCenterX - availableRoadWidth, frontAxle.position.y, frontAxle.position.z);
            if (canHitRoadSide) {
                GameController.instance.playSparkParticleAtPos(new Vector3(-halfWidth, 0.7f, 0), true);
                canHitRoadSide = false;
                HitRoadSide(true);
            }
        }
    }

    /// <summary>
    /// A scrape shakes the camera, breaks the gas stretch and takes 15 speed, never below 0: 40
    /// becomes 25. At 5000 or more outside a scenario, the hit is a full crash instead: the car
    /// stops, glass breaks on that side and the engine fades out.
    /// </summary>
    private void HitRoadSide(bool isLeft) {
        if (currentSpeed < 5000 || GameController.gameStatus == GameStatus.SCENARIO ) {
            CameraController.instance.shakeCamera(currentSpeed);
            
            totalGasDuration = 0;
            currentSpeed = Mathf.Max(0, currentSpeed - 15);   
            soundController.playFromPool(AudioType.HIT);

        } else {
            GameController.instance.playerMadeCrash(CollisionType.NONE);
            CameraController.instance.shakeCamera(currentSpeed);
            InGameController.instance.displayBrokenGlass(isLeft);

            if(GameController.gameStatus != GameStatus.SCENARIO){
                if (isLeft) {
                    GameController.instance.playCrashParticleAtPos(transform.position - halfWidth * Vector3.right, true);
                }
                else {
                    GameController.instance.playCrashParticleAtPos(transform.position + halfWidth * Vector3.right, true);
                }
            }

            currentSpeed = 0;            
            soundController.playFromPool(AudioType.CRASH);
            soundController.fadeOutCarEngineVolume();
        } 
    }
#endregion

#region driving
    /// <summary>
    /// Lowers currentRPM toward the value for the new gear at upgraded acceleration × 170 per
    /// second. An acceleration of 10 drops it by 1700 per second. While this runs, UpdatePlayer
    /// holds speed and RPM steady, and ResetCar's StopAllCoroutines can end it early.
    /// </summary>
    private IEnumerator GearUp(float newRPM) {
        isChangingGear = true;
        while (currentRPM > newRPM) {
            currentRPM -= cachedCarData.upgradedAcceleration * Time.deltaTime * 170;
            yield return new WaitForEndOfFrame();
        }
        isChangingGear = false;
    }

    /// <summary>
    /// Mirror of GearUp: raises currentRPM toward the lower gear's higher value at the same rate,
    /// with isChangingGear set meanwhile.
    /// </summary>
    private IEnumerator GearDown(float newRPM) { 
        isChangingGear = true;
        while (currentRPM < newRPM) {
            currentRPM += cachedCarData.upgradedAcceleration * Time.deltaTime * 170;
            yield return new WaitForEndOfFrame();
        }
        isChangingGear = false;
    }
#endregion

#region visualEffects

    private void PlayMuzzle() {
        // Muzzle flashes play on every gear change, except at the lowest quality level.
        if (DataController.instance.qualityLevel > 0) {
            for(int i=0; i<muzzleParticleSystems.Length; i++) {
                muzzleParticleSystems[i].Play();
            }
        }
    }

    /// <summary>
    /// Maps the position within the current gear's speed span to RPM. Gear 1 sweeps from 500 to
    /// 3000 and higher gears from 2000 to 3000. With bounds 100–150, speed 125 in gear 2 gives (26
    /// / 50) × 1000 + 2000 = 2520.
    /// </summary>
    private float RpmForSpeed() {
        float rpm;
        if (cachedCarData.upgradedTopSpeed > 1) {
            if (currentGear == 1) {
                rpm = ((currentSpeed - speedAtGears[currentGear] + 1) / (speedAtGears[currentGear + 1] - speedAtGears[currentGear])) * 2500 + 500;
            } else if (currentGear > 1) {
                rpm = ((currentSpeed - speedAtGears[currentGear] + 1) / (speedAtGears[currentGear + 1] - speedAtGears[currentGear])) * 1000 + 2000;
            } else {
                rpm = 0;
            }
        } else {
            // For a top speed of 1 or less, gears are ignored and RPM is measured against entry 2
            // alone.
            rpm = ((currentSpeed - speedAtGears[1] + 1) / (speedAtGears[2])) * 2500 + 500;
        }

        return rpm;
    }
#endregion
}
