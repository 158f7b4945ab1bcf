/*
 * Plain serializable record of the card one case roll produced, filled in when a winning piece is
 * chosen.
 */
using System;
using UnityEngine;

[Serializable]
public class CaseCardData
{
	public CardTypes type;

	public int level;

	public int star;

	public int amount;

	public CarGroups carGroup;

	public string carModel;
}
