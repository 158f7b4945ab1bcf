using UnityEngine;

/// <summary>
/// Particle sorting layer. Nesnenin materyalinin render sırasını (renderQueue) ayarlar.
/// </summary>
public class ParticleSortingLayer : MonoBehaviour {

	public int renderQueue;


	void Start () {
		// sharedMaterial changes the material itself, so every renderer using it gets this queue.
		GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueue;
	}
}
