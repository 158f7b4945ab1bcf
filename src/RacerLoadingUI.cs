/*
 * Serializable holder of Text and Image references grouped under one container.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RacerLoadingUI
{
	public GameObject container;
	public Text name, level, pr;
	public Image stars, photo, flag, car;
}
