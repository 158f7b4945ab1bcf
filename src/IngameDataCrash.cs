/*
 * A crash event of type 1: the AI car's index, the collision type and the crashed flag.
 */
using System;

public class IngameDataCrash : IngameData {
	public int AIIndex;
	public CollisionType CollisionType;
	public bool CarCrashed;

	public IngameDataCrash(float time, int aiIndex, CollisionType collisionType, bool carCrashed) : base(time, 1) {
		AIIndex = aiIndex;
		CollisionType = collisionType;
		CarCrashed = carCrashed;
	}

	protected override void WriteValues(byte[] bytes) {
		// The index fills bytes 5 to 8, so the byte fields follow at 9 and 10.
		Buffer.BlockCopy(BitConverter.GetBytes(AIIndex), 0, bytes, 5, 4);
		bytes[9] = (byte)CollisionType;
		bytes[10] = (byte)(CarCrashed ? 1 : 0);
	}
}
