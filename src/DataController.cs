using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// Persistent singleton holding the player's saved state. Every value lives under its own key in
/// ObscuredPrefs, so it is read back on the next start; a change of coins or tickets raises its event.
/// </summary>
public class DataController : MonoBehaviour
{
	public delegate void valueChangedDelegate();
	public static event valueChangedDelegate coinsChanged;
	public static event valueChangedDelegate ticketsChanged;

	private static DataController _instance;
	public static DataController instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<DataController>();
			}
			return _instance;
		}
	}

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
		} else {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	public static int launchCount {
		get { return ObscuredPrefs.GetInt("launchCount", 0); }
		set { ObscuredPrefs.SetInt("launchCount", value); }
	}

	public int qualityLevel {
		get { return ObscuredPrefs.GetInt("qualityLevel", 2); }
		set { ObscuredPrefs.SetInt("qualityLevel", value); }
	}

	public bool adFree {
		get { return ObscuredPrefs.GetBool("adFree", false); }
		set { ObscuredPrefs.SetBool("adFree", value); }
	}

	public int playerLevel {
		get { return ObscuredPrefs.GetInt("playerLevel", 1); }
		set { ObscuredPrefs.SetInt("playerLevel", value); }
	}

	public string referrer {
		get { return ObscuredPrefs.GetString("referrer", string.Empty); }
		set { ObscuredPrefs.SetString("referrer", value); }
	}

	public string pushToken {
		get { return ObscuredPrefs.GetString("pushToken", string.Empty); }
		set { ObscuredPrefs.SetString("pushToken", value); }
	}

	public int coins {
		get { return ObscuredPrefs.GetInt("coins", 0); }
		set {
			ObscuredPrefs.SetInt("coins", value);
			if (coinsChanged != null) {
				coinsChanged();
			}
		}
	}

	public int tickets {
		get { return ObscuredPrefs.GetInt("tickets", 0); }
		set {
			ObscuredPrefs.SetInt("tickets", value);
			if (ticketsChanged != null) {
				ticketsChanged();
			}
		}
	}

	/// <summary>
	/// Each coin movement is kept in a saved ledger of StoredTransaction records with its type.
	/// </summary>
	public void addCoins(int amount, CoinTransactionType type) {
		coins += amount;
		storeTransaction(type, amount);
	}

	void storeTransaction(CoinTransactionType type, int amount) {
		List<StoredTransaction> transactions = JsonConvert.DeserializeObject<List<StoredTransaction>>(ObscuredPrefs.GetString("coinTransactions", string.Empty)) ?? new List<StoredTransaction>();
		transactions.Add(new StoredTransaction() { transactionType = type, date = DateTime.Now, coins = amount });
		ObscuredPrefs.SetString("coinTransactions", JsonConvert.SerializeObject(transactions));
	}

	/// <summary>
	/// The store's price text for a SKU, or null while the store knows no such item.
	/// </summary>
	public string getPriceOf(string sku) {
		StoreItem item = ApplicationController.getSKUInfo(sku);
		if (item == null) {
			return null;
		}
		return item.price.ToString("0.00") + " " + item.currencyCode;
	}
}
