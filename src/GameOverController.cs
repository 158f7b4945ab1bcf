using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results screen after a race: each result with the coins it earns, the total, the XP and
/// the level's high score. Showing it pays the coins and XP into the player's saved state.
/// </summary>
public class GameOverController : MonoBehaviour {

	public GameObject container;

	public Text distanceLabel, distanceCoinsLabel;
	public Text scoreLabel;
	public Text nearPassLabel, nearPassCoinsLabel;
	public Text highSpeedLabel, highSpeedCoinsLabel;
	public Text wrongLaneLabel, wrongLaneCoinsLabel;
	public GameObject eliminateGO;
	public Text eliminateLabel, eliminateCoinsLabel;
	public GameObject prizeGO;
	public Text prizeCoinsLabel;
	public Text totalCoinsLabel;
	public Text xpLabel;
	public Text highScoreLabel;
	public GameObject newHighScoreGO;
	public GameObject nextButtonGO;

	public void Display() {
		int totalCoins = GameController.getFinalTotalCoins();
		int xp = GameController.getFinalXP();
		int score = Mathf.RoundToInt(GameController.getFinalScore());

		distanceLabel.text = GameController.getFinalDistance().ToString("0.00") + " KM";
		distanceCoinsLabel.text = GameController.getFinalDistanceCoins().ToString("N0");
		scoreLabel.text = score.ToString("N0");
		nearPassLabel.text = GameController.getFinalNearPass().ToString();
		nearPassCoinsLabel.text = GameController.getFinalNearPassCoins().ToString("N0");
		highSpeedLabel.text = GameController.getFinalHighSpeed() + " s";
		highSpeedCoinsLabel.text = GameController.getFinalHighSpeedCoins().ToString("N0");
		wrongLaneLabel.text = GameController.getFinalWrongLane() + " s";
		wrongLaneCoinsLabel.text = GameController.getFinalWrongLaneCoins().ToString("N0");

		// Eliminated police only count in police mode; a won race adds its prize.
		eliminateGO.SetActive(GameType.Police == ApplicationController.currentGameType);
		eliminateLabel.text = GameController.getFinalEliminate();
		eliminateCoinsLabel.text = GameController.getFinalEliminateCoins().ToString("N0");
		prizeGO.SetActive(GameType.Racing == ApplicationController.currentGameType);
		if (GameType.Racing == ApplicationController.currentGameType) {
			totalCoins += RacingController.instance.prizeCoin;
			prizeCoinsLabel.text = RacingController.instance.prizeCoin.ToString("N0");
		}
		totalCoinsLabel.text = totalCoins.ToString("N0");
		xpLabel.text = "+" + xp + " XP";

		DataController.instance.addCoins(totalCoins, CoinTransactionType.GAMEPLAY);
		addXP(xp);

		LevelType level = ApplicationController.currentLevelType;
		WeatherType weather = ApplicationController.currentWeatherType;
		LaneType lane = ApplicationController.currentLaneType;
		int highScore = DataController.instance.getHighScore(level, weather, lane);
		newHighScoreGO.SetActive(highScore < score);
		if (highScore < score) {
			highScore = score;
			DataController.instance.setHighScore(level, weather, lane, highScore);
		}
		highScoreLabel.text = highScore.ToString("N0");

		// Next goes back to the map or the races, which only a race or an online race has.
		nextButtonGO.SetActive(GameType.Racing == ApplicationController.currentGameType || GameType.Multiplayer == ApplicationController.currentGameType);
		container.SetActive(true);
	}

	public void Hide() {
		container.SetActive(false);
	}

	/// <summary>
	/// XP is kept within the level: each full level's worth raises the level and the rest carries
	/// over, e.g. 900 of 1000 at level 1 plus 300 gives level 2 with 200.
	/// </summary>
	private void addXP(int xp) {
		int level = DataController.instance.playerLevel;
		int levelXP = DataController.instance.playerXP + xp;
		while (levelXP >= DataController.instance.getMaxXpForLevel(level)) {
			levelXP -= DataController.instance.getMaxXpForLevel(level);
			level++;
		}
		if (level != DataController.instance.playerLevel) {
			DataController.instance.playerLevel = level;
		}
		DataController.instance.playerXP = levelXP;
	}
}
