/*
 * Renders car prefabs into thumbnail textures with a dedicated camera. Each path loads "Cars/" +
 * model from Resources under carContainer, turns off lights and mirrors, and applies body color,
 * decal and tires. It then renders renderCam into a temporary RenderTexture, copies it into a new
 * Texture2D and destroys the instance. garageCarContainer is hidden for the capture and shown
 * again afterwards. The two getCarTexture overloads do this within one call. getCarTextureAsync
 * queues requests and works through them one at a time in a coroutine, assigning each result to
 * its RawImage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarRenderController : MonoBehaviour
{
    public Transform carContainer;
    public GameObject garageCarContainer;
    public Camera renderCam;
    /// <summary>
    /// Pending requests in arrival order; the head is removed only after its texture has been
    /// assigned.
    /// </summary>
    List<RenderQueue> renderQueue;
    /// <summary>
    /// True while a coroutine chain is working through renderQueue, so getCarTextureAsync does not
    /// start a second chain.
    /// </summary>
    bool renderQueueIsProcess;

    private int pixelX;
    private int pixelY;
    private static CarRenderController _instance;

    
    /// <summary>
    /// Falls back to a scene search if this is read before Awake runs; Awake then sets the field
    /// directly.
    /// </summary>
    public static CarRenderController instance
    {
        get
        {
            if (_instance == null) {
                _instance = FindObjectOfType<CarRenderController>();
            }
            return _instance;
        }
    }
    /// <summary>
    /// Thumbnail size scales with screen height from a 720-pixel base. At 1080 the scale is 1.5,
    /// giving 370×261.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        float screenScale = Screen.height / 720f;
        pixelX = (int)(247 * screenScale);
        pixelY = (int)(174 * screenScale);
        renderQueue = new List<RenderQueue>();
    }

    /// <summary>
    /// The returned Texture2D is new on every call and belongs to the caller. This overload uses a
    /// 24-bit depth buffer, while the CarData paths use 16.
    /// </summary>
    public Texture2D getCarTexture(MultiPlayerCarData carData)
    {
        garageCarContainer.SetActive (false);

        GameObject carObject = loadCar(carData.CarModel, carData);

        RenderTexture orthoRenderTexture = RenderTexture.GetTemporary(pixelX, pixelY, 24, RenderTextureFormat.ARGB32);
        Texture2D finalTexture = new Texture2D(pixelX, pixelY, TextureFormat.ARGB32, false);
        // ReadPixels copies from RenderTexture.active, so the temporary texture must be active
        // before the copy.
        RenderTexture.active = orthoRenderTexture;
        renderCam.targetTexture = orthoRenderTexture;

        // Clears to fully transparent black, so pixels the car does not cover stay with alpha 0 in
        // the thumbnail.
        GL.Clear(true, true, new Color(0f, 0f, 0f, 0f), 0f);

        renderCam.Render();

        finalTexture.ReadPixels(new Rect(0, 0, orthoRenderTexture.width, orthoRenderTexture.height), 0, 0);
        finalTexture.Apply();

        RenderTexture.ReleaseTemporary(orthoRenderTexture);
        // Destroy only takes effect later in the frame, so deactivating first keeps this car out
        // of any render made before then.
        carObject.SetActive(false);
        Destroy(carObject);
        garageCarContainer.SetActive(true);

        return finalTexture;
    }
    /// <summary>
    /// Only the first child of carContainer is hidden. Appearance comes directly from the IDs in
    /// carData, which index the AllCarsController lists.
    /// </summary>
    GameObject loadCar(string carModel, MultiPlayerCarData carData)
    {
        if (carContainer.childCount > 0)
        {
            carContainer.GetChild(0).gameObject.SetActive(false);
        }
        GameObject carObject = Instantiate(Resources.Load<GameObject>("Cars/" + carModel), carContainer);
        CarController controller = carObject.GetComponent<CarController>();
        controller.SetStopLights(false);
        controller.SetLights(false);
        controller.SetMirrors(false);
        carObject.transform.localPosition = Vector3.zero;
        carObject.transform.localRotation = Quaternion.identity;

        controller.SetBodyColor(AllCarsController.instance.allBodyColors[carData.BodyColorID]);
        controller.SetBodyDecal(AllCarsController.instance.allBodyDecals[carData.BodyDecalID]);
        controller.SetTires(AllCarsController.instance.tires[carData.TireID]);

        return carObject;
    }
    /// <summary>
    /// Same capture sequence as the multiplayer overload, driven by the saved appearance of a
    /// CarData.
    /// </summary>
    public Texture2D getCarTexture(CarData carData)
    {
        garageCarContainer.SetActive (false);

        GameObject carObject = loadCar(carData);

        RenderTexture orthoRenderTexture = RenderTexture.GetTemporary(pixelX, pixelY, 16, RenderTextureFormat.ARGB32);
        RenderTexture.active = orthoRenderTexture;
        renderCam.targetTexture = orthoRenderTexture;

        GL.Clear(true, true, new Color(0f, 0f, 0f, 0f), 0f);
        
        renderCam.Render();

        Texture2D finalTexture = new Texture2D(pixelX, pixelY, TextureFormat.ARGB32, false);
        finalTexture.ReadPixels(new Rect(0, 0, orthoRenderTexture.width, orthoRenderTexture.height), 0, 0);
        finalTexture.Apply();

        RenderTexture.ReleaseTemporary(orthoRenderTexture);
        carObject.SetActive(false);
        Destroy(carObject);
        garageCarContainer.SetActive(true);

        return finalTexture;
    }
    /// <summary>
    /// carData is assigned to the controller before appearance is applied. Each setting goes back
    /// through the lists via the stored entry's index.
    /// </summary>
    GameObject loadCar(CarData carData)
    {
        if (carContainer.childCount > 0)
        {
            carContainer.GetChild(0).gameObject.SetActive(false);
        }
        GameObject carObject = Instantiate(Resources.Load<GameObject>("Cars/" + carData.model), carContainer);
        carObject.transform.localPosition = Vector3.zero;
        carObject.transform.localRotation = Quaternion.identity;
        CarController controller = carObject.GetComponent<CarController>();
        controller.carData = carData;
        controller.SetStopLights(false);
        controller.SetLights(false);
        controller.SetMirrors(false);

        controller.SetBodyColor(AllCarsController.instance.allBodyColors[controller.carData.currentBodyColor.index]);
        controller.SetBodyDecal(AllCarsController.instance.allBodyDecals[controller.carData.currentBodyDecal.index]);
        controller.SetTires(AllCarsController.instance.tires[controller.carData.currentTire.index]);

        return carObject;
    }

    /// <summary>
    /// Only starts a coroutine when no chain is running; otherwise the running chain picks up the
    /// new request.
    /// </summary>
    public void getCarTextureAsync(CarData carData, RawImage image)
    {
        RenderQueue queue = new RenderQueue();
        queue.carData = carData;
        queue.image = image;
        renderQueue.Add(queue);
        if (!renderQueueIsProcess)
        {
            StartCoroutine(getCarTextureCoroutine());
        }
    }

    /// <summary>
    /// Processes the head request and then starts a fresh coroutine for the next one; the flag
    /// stays true until the queue is empty.
    /// </summary>
    public IEnumerator getCarTextureCoroutine()
    {
        if (renderQueue.Count > 0)
        {
            // Set before the first yield. StartCoroutine runs synchronously up to that yield, so a
            // second request in the same frame already sees the flag.
            renderQueueIsProcess = true;
            RenderQueue newRender = renderQueue[0];
            ResourceRequest request = Resources.LoadAsync<GameObject>("Cars/" + newRender.carData.model);
            // Wait until the asset is fully loaded
            yield return request;
            yield return new WaitForEndOfFrame();


            garageCarContainer.SetActive(false);

            // Your game object is ready 
            if (carContainer.childCount > 0)
            {
                carContainer.GetChild(0).gameObject.SetActive(false);
            }
            GameObject carGO = Instantiate(request.asset as GameObject, carContainer);
            carGO.transform.localPosition = Vector3.zero;
            carGO.transform.localRotation = Quaternion.identity;

            CarController carController = carGO.GetComponent<CarController>();
            carController.carData = newRender.carData;
            carController.SetStopLights(false);
            carController.SetLights(false);
            carController.SetMirrors(false);

            carController.SetBodyColor(AllCarsController.instance.allBodyColors[carController.carData.currentBodyColor.index]);
            carController.SetBodyDecal(AllCarsController.instance.allBodyDecals[carController.carData.currentBodyDecal.index]);
            carController.SetTires(AllCarsController.instance.tires[carController.carData.currentTire.index]);

            RenderTexture orthoRenderTexture = RenderTexture.GetTemporary(pixelX, pixelY, 16, RenderTextureFormat.ARGB32);
            RenderTexture.active = orthoRenderTexture;
            renderCam.targetTexture = orthoRenderTexture;

            GL.Clear(true, true, new Color(0f, 0f, 0f, 0f), 0f);

            renderCam.Render();

            Texture2D finalTexture = new Texture2D(pixelX, pixelY, TextureFormat.ARGB32, false);
            finalTexture.ReadPixels(new Rect(0, 0, orthoRenderTexture.width, orthoRenderTexture.height), 0, 0);
            finalTexture.Apply();

            RenderTexture.ReleaseTemporary(orthoRenderTexture);
            carGO.SetActive(false);
            Destroy(carGO);
            garageCarContainer.SetActive(true);

            newRender.image.texture = finalTexture;

            // Removed only after the image is assigned, so requests added during the loading
            // yields wait behind this one.
            renderQueue.Remove(newRender);

            if (renderQueue.Count > 0)
            {
                StartCoroutine(getCarTextureCoroutine());
            }
            else 
            {
                renderQueueIsProcess = false;
            }

        }
        else
        {
            renderQueueIsProcess = false;
        }
    }
}
/// <summary>
/// Pairs the car to render with the RawImage that receives its thumbnail.
/// </summary>
public class RenderQueue{
    public CarData carData;
    public RawImage image;
}
