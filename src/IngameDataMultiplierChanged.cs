/*
 * An event of type 2: the new multiplier as four bytes from byte 5, in BitConverter's machine byte
 * order.
 */
using System;

public class IngameDataMultiplierChanged : IngameData {
	public int Multiplier;

	public IngameDataMultiplierChanged(float time, int multiplier) : base(time, 2) {
		Multiplier = multiplier;
	}

	protected override void WriteValues(byte[] bytes) {
		Buffer.BlockCopy(BitConverter.GetBytes(Multiplier), 0, bytes, 5, 4);
	}
}
