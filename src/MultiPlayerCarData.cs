using System;

/// <summary>
/// A bike as an online race sends it: the model, its customisation indexes and its rating.
/// </summary>
[Serializable]
public class MultiPlayerCarData
{
	public string CarModel;
	public int CarPR;
	public int BodyColorID;
	public int TireColorID;
	public int WindowColorID;
	public int BodyDecalID;
	public int TireDecalID;
	public int WindowDecalID;
	public int TireID;
}
