/*
 * Loads one model prefab at a time from Resources under "Tires/<name>/model" for the entry at
 * index current and parents it at zero local position and rotation under the scene object named
 * carPos. The right arrow steps to the next entry, and Space renders the main camera at twice the
 * screen size and saves the image as icon.png in that entry's folder.
 */
using UnityEngine;
using System.IO;

public class TireStudio : MonoBehaviour {

    public string[] cars;
    public int current;

    GameObject carGO;

    bool takeScreen;

	// Use this for initialization
	void Start () {
        show();
	}

    void show()
    {
        // Removing the previous instance keeps exactly one model on screen when cycling.
        if (carGO != null)
        {
            Destroy(carGO);
        }
        // current must be a valid index into cars.
        carGO = (GameObject)Instantiate(Resources.Load("Tires/"+cars[current]+"/model"));
        carGO.transform.SetParent(GameObject.Find("carPos").transform);
        carGO.transform.localPosition = Vector3.zero;
        carGO.transform.localEulerAngles = Vector3.zero;
    }
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyUp(KeyCode.Space))
        {
            takeScreenShot();
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            // Modulo wraps the index, so with three entries, index 2 goes back to 0.
            current = (current + 1) % cars.Length;
            show();
        }
    
	}

    void takeScreenShot()
    {
        // Doubles the resolution, so a 1920x1080 screen yields a 3840x2160 image.
        RenderTexture rt = new RenderTexture(Screen.width*2, Screen.height*2, 32, RenderTextureFormat.ARGB32);
        rt.antiAliasing = 8;
        Camera.main.targetTexture = rt;
        // ReadPixels copies from the active render texture, so this has to be set before the read.
        RenderTexture.active = rt;
        Camera.main.Render();
        Texture2D image = new Texture2D(Screen.width * 2, Screen.height * 2, TextureFormat.ARGB32, false);
        image.ReadPixels(new Rect(0,0, Screen.width * 2, Screen.height * 2), 0, 0, false);
        // Clearing both targets sends the camera back to rendering on screen.
        RenderTexture.active = null;
        Camera.main.targetTexture = null;
        byte[] bytes = image.EncodeToPNG();
        Destroy(rt);
        Destroy(image);
        // Overwrites any earlier icon at this project-relative path.
        File.WriteAllBytes("Assets/Resources/Tires/"+cars[current]+"/icon.png", bytes);
    }

    void OnPostRender()
    {
        if (takeScreen)
        {
            takeScreen = false;
            takeScreenShot();
        }
    }
}
