/// <summary>
/// A car's place on the road; CarController only declares fields of this type, so it holds nothing.
/// </summary>
public class CarPositionData {
}
