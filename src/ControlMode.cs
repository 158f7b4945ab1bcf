/// <summary>
/// Steering input mode, saved by DataController as an int, defaulting to Tilt.
/// </summary>
public enum ControlMode
{
	Tilt,
	Buttons
}
