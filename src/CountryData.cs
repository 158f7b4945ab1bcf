/*
 * A serializable record that ties a country's display name and flag sprite to its code.
 */
using UnityEngine;
using System;

[Serializable]
public class CountryData {

	public string name;
	public string code;
	public Sprite flag;
}
