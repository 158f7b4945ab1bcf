/// <summary>
/// Four camera labels, FAR, HOOD, INTERIOR and BACK, valued zero to three in order.
/// </summary>
public enum CameraMode
{
	FAR,
	HOOD,
	INTERIOR,
	BACK
}
