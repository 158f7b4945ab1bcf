/*
 * Plain record of one coin transaction: its type, time and coin amount.
 */
using System;
using UnityEngine;

public class StoredTransaction {

	public CoinTransactionType transactionType;
	public DateTime date;
	public int coins;
}
