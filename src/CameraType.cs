/// <summary>
/// Two labels, CARS as zero and VIEW as one, in the order the showroom lists its camera views.
/// </summary>
public enum CameraType
{
	CARS,
	VIEW
}
