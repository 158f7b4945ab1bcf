/// <summary>
/// An event of type 4: the nitro's on state as one or zero in byte 5.
/// </summary>
public class IngameDataNitroChanged : IngameData {
	public bool isOn;

	public IngameDataNitroChanged(float time, bool isOn) : base(time, 4) {
		this.isOn = isOn;
	}

	protected override void WriteValues(byte[] bytes) {
		bytes[5] = (byte)(isOn ? 1 : 0);
	}
}
