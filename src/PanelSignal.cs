using UnityEngine;

/// <summary>
/// Panel signal. Bu classın işlevi, nesne üzerindeki ışığın belirli aralıklarla yanıp sönmesi.
/// </summary>
public class PanelSignal : MonoBehaviour {

	MeshRenderer mrenderer;
	
	public float onDelay =0.3f;
	public float offDelay=1f;
	
	void Start () {
		
		mrenderer = GetComponent<MeshRenderer>();
		ChangeVisiblity();
			
	}
	
	void ChangeVisiblity()
	{

			// Start's call flips the initial state. The object is then visible for onDelay and
			// hidden for offDelay. Invoke uses the method name, so a rename breaks it.
			mrenderer.enabled=!mrenderer.enabled;
			if(mrenderer.enabled)
				Invoke("ChangeVisiblity",onDelay);
			else
				Invoke("ChangeVisiblity",offDelay);

	}
	
}
