using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// The player's cases and cards, saved in ObscuredPrefs after every change, with the icons the
/// inventory screens show. caseIcons and caseSmallIcons are indexed by CaseTypes, cardIcons by CardTypes.
/// </summary>
public class InventoryController : MonoBehaviour
{
	/// <summary>
	/// Cards a case gives, indexed by CaseTypes.
	/// </summary>
	public static int[] cardCountForCase = { 2, 3, 4, 5 };

	public Sprite[] caseIcons;
	public Sprite[] caseSmallIcons;
	public Sprite[] cardIcons;

	[HideInInspector] public List<Case> cases;
	[HideInInspector] public List<Card> cards;

	private static InventoryController _instance;
	public static InventoryController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<InventoryController>();
			}
			return _instance;
		}
	}

	void Awake() {
		cases = JsonConvert.DeserializeObject<List<Case>>(ObscuredPrefs.GetString("inventoryCases", string.Empty)) ?? new List<Case>();
		cards = JsonConvert.DeserializeObject<List<Card>>(ObscuredPrefs.GetString("inventoryCards", string.Empty)) ?? new List<Card>();
	}

	void Save() {
		ObscuredPrefs.SetString("inventoryCases", JsonConvert.SerializeObject(cases));
		ObscuredPrefs.SetString("inventoryCards", JsonConvert.SerializeObject(cards));
	}

	/// <summary>
	/// A card like one already held (same type, group and stage) adds to its count; a card without a
	/// count counts as one.
	/// </summary>
	public void AddCard(Card card) {
		int amount = Mathf.Max(card.count, 1);
		Card held = cards.Find(c => c.type == card.type && c.carGroup == card.carGroup && c.stage == card.stage);
		if (held != null) {
			held.count += amount;
		} else {
			card.count = amount;
			cards.Add(card);
		}
		Save();
	}

	public void AddCase(Case newCase) {
		cases.Add(newCase);
		Save();
	}

	public void ClearAllInventories() {
		cases.Clear();
		cards.Clear();
		Save();
	}

	/// <summary>
	/// Blueprint and draw cards held for a car group, at most the number that the car needs.
	/// </summary>
	public int GetDrawsForCar(CarGroups group, int draws) {
		int held = 0;
		foreach (Card card in cards) {
			if ((card.type == CardTypes.BLUEPRINT || card.type == CardTypes.DRAW) && card.carGroup == group) {
				held += card.count;
			}
		}
		return Mathf.Min(held, draws);
	}

	/// <summary>
	/// Takes up to count blueprint and draw cards of the group out of the inventory.
	/// </summary>
	public void RemoveDrawsForCar(CarGroups group, int draws, int count) {
		int left = Mathf.Min(draws, count);
		foreach (Card card in cards.ToArray()) {
			if (left > 0 && (card.type == CardTypes.BLUEPRINT || card.type == CardTypes.DRAW) && card.carGroup == group) {
				int taken = Mathf.Min(card.count, left);
				card.count -= taken;
				left -= taken;
				if (card.count == 0) {
					cards.Remove(card);
				}
			}
		}
		Save();
	}
}
