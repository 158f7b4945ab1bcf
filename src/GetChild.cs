/*
 * Static helpers that fetch a GameObject or a UI or rendering component, either from the given
 * object or from a child found by name beneath it. Each component type has three overloads: one
 * reads the object itself, one looks up a single named child, and one descends two levels, first
 * by objName and then by childName under it. The two-argument overloads forward to the
 * three-argument ones with string.Empty as the second name, and that empty value is what limits
 * the lookup to one level. If the found Transform is still null at the check, an error naming the
 * parent and the first name is logged.
 */
using UnityEngine;
using UnityEngine.UI;

public static class GetChild 
{
	public static GameObject Object(GameObject obj, string childName)
	{
		// Passing string.Empty as the nested name makes the three-argument overload stop after the
		// first Find, so childName here is matched directly under obj.
		return Object(obj, childName, string.Empty);
	}

	public static GameObject Object(GameObject obj, string objName, string childName)
	{
		// Transform.Find searches the direct children of obj, or follows a slash-separated path
		// such as "a/b", and it also finds inactive children.
		Transform _childObject = obj.transform.Find(objName);

		// Example: objName "Panel" and childName "Title" resolve obj/Panel/Title; with an empty
		// childName the result stays obj/Panel.
		if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

		// Reports the missing child through the Unity console, quoting the parent object's name
		// and objName.
		if (_childObject == null)
			Debug.LogError("'" + obj.name + "' altında '" + objName + "' <GameObject> bulunamadı !");

		// Returns the GameObject that owns the found Transform rather than any component on it.
		return _childObject.gameObject;
	}

	/// <summary>
	/// Reads the RectTransform directly off obj; GetComponent yields null when obj has only a plain
	/// Transform.
	/// </summary>
	public static RectTransform RectTransform(GameObject obj)
	{
		return obj.GetComponent<RectTransform>();
	}

	public static RectTransform RectTransform(GameObject obj, string childName)
	{
		return RectTransform(obj, childName, string.Empty);
	}

	public static RectTransform RectTransform(GameObject obj, string objName, string childName)
	{
		// Same two-level lookup as Object, ending in GetComponent<RectTransform> on the found
		// child.
		Transform _childObject = obj.transform.Find(objName);

		if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

		if (_childObject == null)
			Debug.LogError("'" + obj.name + "' altında '" + objName + "' <GameObject> bulunamadı !");

		return _childObject.GetComponent<RectTransform>();
	}

    public static Text Text(GameObject obj)
    {
        return obj.GetComponent<Text>();
    }

    public static Text Text(GameObject obj, string childName)
    {
        return Text(obj, childName, string.Empty);
    }

    public static Text Text(GameObject obj, string objName, string childName)
    {
        // Same lookup shape; the result is the UnityEngine.UI Text on the found child, or null if
        // that child has none.
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Text> bulunamadı !");

        return _childObject.GetComponent<Text>();
    }

	/// <summary>
	/// These overloads return the SpriteRenderer component that displays a sprite, not a Sprite
	/// asset.
	/// </summary>
	public static SpriteRenderer Sprite(GameObject obj)
	{
		return obj.GetComponent<SpriteRenderer>();
	}
    
	public static SpriteRenderer Sprite(GameObject obj, string childName)
	{
		return Sprite(obj, childName, string.Empty);
	}

	public static SpriteRenderer Sprite(GameObject obj, string objName, string childName)
	{
		Transform _childObject = obj.transform.Find(objName);

		if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

		if (_childObject == null)
			Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Sprite> bulunamadı !");

		return _childObject.GetComponent<SpriteRenderer>();
	}

    public static Canvas Canvas(GameObject obj)
    {
        return obj.GetComponent<Canvas>();
    }

    public static Canvas Canvas(GameObject obj, string childName)
    {
        return Canvas(obj, childName, string.Empty);
    }

    public static Canvas Canvas(GameObject obj, string objName, string childName)
    {
        // Same two-level lookup, returning the Canvas component of the found child.
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Canvas> bulunamadı !");

        return _childObject.GetComponent<Canvas>();
    }

    public static Image Image(GameObject obj)
    {
        return obj.GetComponent<Image>();
    }

    public static Image Image(GameObject obj, string childName)
    {
        return Image(obj, childName, string.Empty);
    }

    public static Image Image(GameObject obj, string objName, string childName)
    {
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Image> bulunamadı !");

        return _childObject.GetComponent<Image>();
    }

    /// <summary>
    /// RawImage and Image are separate components, so asking for one on an object that carries only
    /// the other yields null.
    /// </summary>
    public static RawImage RawImage(GameObject obj)
    {
        return obj.GetComponent<RawImage>();
    }

    public static RawImage RawImage(GameObject obj, string childName)
    {
        return RawImage(obj, childName, string.Empty);
    }

    public static RawImage RawImage(GameObject obj, string objName, string childName)
    {
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <RawImage> bulunamadı !");

        return _childObject.GetComponent<RawImage>();
    }

    public static Button Button(GameObject obj)
    {
        return obj.GetComponent<Button>();
    }

    public static Button Button(GameObject obj, string childName)
    {
        return Button(obj, childName, string.Empty);
    }

    public static Button Button(GameObject obj, string objName, string childName)
    {
        // Same lookup shape, returning the Button on the found child so callers can attach click
        // listeners.
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Button> bulunamadı !");

        return _childObject.GetComponent<Button>();
    }

    public static Toggle Toggle(GameObject obj)
    {
        return obj.GetComponent<Toggle>();
    }

    public static Toggle Toggle(GameObject obj, string childName)
    {
        return Toggle(obj, childName, string.Empty);
    }

    public static Toggle Toggle(GameObject obj, string objName, string childName)
    {
        // Same lookup shape, returning the Toggle component of the found child.
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Toggle> bulunamadı !");

        return _childObject.GetComponent<Toggle>();
    }

    public static Slider Slider(GameObject obj)
    {
        return obj.GetComponent<Slider>();
    }

    public static Slider Slider(GameObject obj, string childName)
    {
        return Slider(obj, childName, string.Empty);
    }

    public static Slider Slider(GameObject obj, string objName, string childName)
    {
        // Same lookup shape, returning the Slider component of the found child.
        Transform _childObject = obj.transform.Find(objName);

        if (childName != string.Empty) _childObject = _childObject.transform.Find(childName);

        if (_childObject == null)
            Debug.LogError("'" + obj.name + "' altında '" + objName + "' <Slider> bulunamadı !");

        return _childObject.GetComponent<Slider>();
    }
}
