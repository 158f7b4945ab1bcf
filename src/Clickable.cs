/*
 * UI graphic that adds no vertices, so it draws nothing yet can catch clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Clickable : Graphic
{
	protected override void OnFillVBO(List<UIVertex> vbo)
	{
	}
}
