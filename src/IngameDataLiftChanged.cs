/// <summary>
/// An event of type 5: the lift's on state as one or zero in byte 5.
/// </summary>
public class IngameDataLiftChanged : IngameData {
	public bool isOn;

	public IngameDataLiftChanged(float time, bool isOn) : base(time, 5) {
		this.isOn = isOn;
	}

	protected override void WriteValues(byte[] bytes) {
		bytes[5] = (byte)(isOn ? 1 : 0);
	}
}
