public enum CoinTransactionType
{
	PUSH,
	DAILYBONUS,
	UPGRADE,
	MINIGAME,
	LEVELPURCHASE
}
