/*
 * One slot kind in the case's weighted draw, with its rolled card held only at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class CasePieceData
{
	public CardTypes type;

	public CasePieceFrequency frequency;

	public int chance;

	[NonSerialized]
	public CaseCardData cardData;
}
