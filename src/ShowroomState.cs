/// <summary>
/// The showroom's two states: choosing a car or viewing it.
/// </summary>
public enum ShowroomState
{
	CarSelect,
	ViewMode
}
