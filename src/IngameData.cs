using System;
using System.Collections.Generic;
using UnityEngine;

public class IngameData { public float Time; public int DataType; public byte[] Serialize() { return new byte[11]; } }
public class IngameDataCrash : IngameData { public int AIIndex; public bool CarCrashed; public CollisionType CollisionType; public IngameDataCrash(float time, int ai, CollisionType type, bool crashed) {} }
public class IngameDataMultiplierChanged : IngameData { public int Multiplier; public IngameDataMultiplierChanged(float time, int m) {} }
public class IngameDataFinished : IngameData { public IngameDataFinished(float time) {} }
public class IngameDataNitroChanged : IngameData { public bool isOn; public IngameDataNitroChanged(float time, bool on) {} }
public class IngameDataLiftChanged : IngameData { public bool isOn; public IngameDataLiftChanged(float time, bool on) {} }
