using System;

/// <summary>
/// An event of an online race, recorded at its race time and replayed on the opponent's side. Each
/// kind is sent as an 11-byte record: the kind (1 crash, 2 multiplier, 3 finished, 4 nitro, 5 lift)
/// in byte 0, the time as a float in bytes 1-4, then the kind's own values in bytes 5-10.
/// </summary>
public class IngameData {
	public const int Size = 11;

	public float Time;
	public int DataType;

	protected IngameData(float time, int dataType) {
		Time = time;
		DataType = dataType;
	}

	public byte[] Serialize() {
		byte[] bytes = new byte[Size];
		bytes[0] = (byte)DataType;
		Buffer.BlockCopy(BitConverter.GetBytes(Time), 0, bytes, 1, 4);
		WriteValues(bytes);
		return bytes;
	}

	protected virtual void WriteValues(byte[] bytes) {
	}

	/// <summary>
	/// Reads back the record that Serialize wrote at offset.
	/// </summary>
	public static IngameData Deserialize(byte[] bytes, int offset) {
		float time = BitConverter.ToSingle(bytes, offset + 1);
		switch (bytes[offset]) {
			case 1:
				return new IngameDataCrash(time, BitConverter.ToInt32(bytes, offset + 5), (CollisionType)bytes[offset + 9], bytes[offset + 10] != 0);
			case 2:
				return new IngameDataMultiplierChanged(time, BitConverter.ToInt32(bytes, offset + 5));
			case 3:
				return new IngameDataFinished(time);
			case 4:
				return new IngameDataNitroChanged(time, bytes[offset + 5] != 0);
			default:
				return new IngameDataLiftChanged(time, bytes[offset + 5] != 0);
		}
	}
}
