/*
 * Keeps flare meshes at anchor points, moved toward and turned with the main camera. prepare must
 * run first, because it spawns and caches one flare per entry; toggle then shows or hides them,
 * and Update repositions the visible ones each frame.
 */
using UnityEngine;

public class GameFlareController : MonoBehaviour
{
    public GameStopFlare[] flares;
    public GameObject flarePrefab;

    private bool _isOn;

    public void prepare()
    {
        for (int i = 0; i < flares.Length; i++)
        {
            GameObject newFlare = Instantiate(flarePrefab);
            flares[i].flare = newFlare.transform;
            flares[i].renderer = newFlare.GetComponent<MeshRenderer>();

            newFlare.transform.SetParent(flares[i].container);
            flares[i].renderer.enabled = false;
        }
    }

    public void toggle(bool isOn)
    {
        // Skips the renderer loop when the state is unchanged; _isOn starts false, so an early
        // toggle(false) does nothing.
        if (_isOn != isOn)
        {
            _isOn = isOn;

            foreach (GameStopFlare flare in flares)
                flare.renderer.enabled = isOn;
        }
    }

    void Update()
    {
        if (_isOn)
        {
            foreach (GameStopFlare flare in flares)
            {
                // Places the flare 0.45 units from its container toward the camera; container
                // (0,0,0) and camera (0,0,10) give (0,0,0.45).
                flare.flare.position = flare.container.position + (Camera.main.transform.position - flare.container.position).normalized * 0.45f;
                flare.flare.eulerAngles = new Vector3(Camera.main.transform.eulerAngles.x, Camera.main.transform.eulerAngles.y, -Camera.main.transform.eulerAngles.z);
            }
        }
    }
}

[System.Serializable]
public class GameStopFlare
{
    public Transform container;
    public Transform flare;
    public MeshRenderer renderer;
}
