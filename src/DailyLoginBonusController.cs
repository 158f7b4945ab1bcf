/*
 * Runs a 28-day login reward calendar from two persisted values, the last claimed day number and
 * the next bonus date. calculateBonus turns them into today's day number and whether a claim is
 * open, and every display and claim path calls it first. It may also rewrite both values after a
 * missed day. While the panel is open, Update refreshes the countdown about once a second; a claim
 * pays coins or tickets and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
public class DailyLoginBonusController : MonoBehaviour {
	
	/// <summary>
	/// container needs at least 28 children, one per day cell in order, because updateDays reads
	/// them by index 0 to 27.
	/// </summary>
	public GameObject container,containerBonus, collectButton;
	public Text waitTimeLeftLabel, collectDescription;
	/// <summary>
	/// Indexed by the integer value of DailyRewardType, so it needs an entry for every reward type
	/// used in bonusForDay.
	/// </summary>
	public DailyBonusSprites[] bonusRewardSprites;
	public List<DailyLoginBonus> dailyBonuses;
	private float lastUpdate;
	/// <summary>
	/// 1-based calendar day that the next claim pays, set by calculateBonus.
	/// </summary>
	private int nextBonusDayNumber ;
	private bool canClaim;
    
    private static DailyLoginBonusController _instance;
	
    public static DailyLoginBonusController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<DailyLoginBonusController>();
            }
            return _instance;
        }
    }

    public static bool isOpen {
		get {
			return instance.containerBonus.activeSelf;
		}
	}



    void Update()
    {
        if (isOpen)
        {

            // Throttles the countdown to about one refresh per second instead of every frame.
            if (lastUpdate < Time.time - 1)
            {
                lastUpdate = Time.time;
                UpdateTime();
            }
        }
    }


    /// <summary>
    /// Not a plain read: it runs calculateBonus, which can rewrite the persisted day and date after
    /// a missed day.
    /// </summary>
    public static bool canClaimBonus
    {
        get
        {
            instance.calculateBonus();
            return instance.canClaim;
        }
    }

	/// <summary>
	/// Only when a claim is open, the claimed day is recorded and the next date moved to tomorrow
	/// before paying, so a second click the same day finds canClaim false.
	/// </summary>
	public void buttonClaimNowClicked () {
		calculateBonus();
		if (canClaim) {
			// BONUS CALISTI
			string action = "Day " + (nextBonusDayNumber-1); 
			
			lastClaimedDailyLoginBonusDayNumber = nextBonusDayNumber;
			nextLoginBonusDate = DateTime.Now.Date.AddDays(1);
			//ödül
			DailyLoginBonus bonus= bonusForDay (nextBonusDayNumber-1);
			// Coin types are credited with the DAILYBONUS transaction type and gold types are
			// added to tickets. Other types, such as the cases, match neither branch.
			if(bonus.rewardType== DailyRewardType.DT_BIGCOIN || bonus.rewardType== DailyRewardType.DT_MEDIUMCOIN || bonus.rewardType== DailyRewardType.DT_SMALLCOIN){
				DataController.instance.addCoins(bonus.rewardAmount, CoinTransactionType.DAILYBONUS);
			}
			else if(bonus.rewardType== DailyRewardType.DT_BIGGOLD || bonus.rewardType== DailyRewardType.DT_MEDIUMGOLD || bonus.rewardType== DailyRewardType.DT_SMALLGOLD){
				DataController.instance.tickets +=bonus.rewardAmount;
			}
			// With the date now tomorrow, calculateBonus gives the claimed day plus one with no
			// claim open, so the claimed cell draws as past.
			updateDays();
			hide();
		}
	}
	
	/// <summary>
	/// Compares today with the stored next date: equal means claim today, earlier means already
	/// claimed, and later means at least one day was missed.
	/// </summary>
	private void  calculateBonus(){
		if (DateTime.Now.Date==nextLoginBonusDate.Date) {
			//AYNİ GÜN
			nextBonusDayNumber = (lastClaimedDailyLoginBonusDayNumber % 28 + 1) ;
			canClaim= true;
		}
		else if(DateTime.Now.Date < nextLoginBonusDate.Date){
			canClaim= false;
			nextBonusDayNumber = (lastClaimedDailyLoginBonusDayNumber + 1);
		}
		else if(DateTime.Now.Date > nextLoginBonusDate.Date){
			// Missed day: streak falls back to the start of the last claimed day's week, e.g. day
			// 12 gives 12/7*7+1 = 8, day 6 gives 1. Day 28 gives 29, past the calendar.
			nextBonusDayNumber = (lastClaimedDailyLoginBonusDayNumber/7)*7 + 1;
			// Stores today and one before the reset day, so later calls take the same-day branch
			// and land on the same day: 12 resets to 8, which stores 7, and 7%28+1 gives 8 again.
			nextLoginBonusDate = DateTime.Now.Date;
			lastClaimedDailyLoginBonusDayNumber = (nextBonusDayNumber-1);
			canClaim=true;
			
		}


	

	}
	
	/// <summary>
	/// Each cell shows one of three states: current (the claimable day), past (earned in this
	/// streak) or upcoming. With no claim open, the next day draws as upcoming.
	/// </summary>
	private void updateDays(){
		calculateBonus();
		int day = 0;
		for (int i = 0; i < 28; i++) {
			day = i + 1;
			DailyLoginBonus bonus= bonusForDay (i);
			GameObject dayObject = container.transform.GetChild (i).gameObject;
			string rewardText = string.Empty;
			GetChild.Text(dayObject, "day").text= (i+1).ToString();
			GetChild.Text(dayObject, "reward").text="X"+bonus.rewardAmount.ToString();
			Image rewardIconImage = GetChild.Image(dayObject,"rewardIcon");
			int rewardType=(int)bonus.rewardType;
			rewardIconImage.sprite=bonusRewardSprites[rewardType].icon;
			// SetNativeSize runs first, so the scale multiplies the sprite's own size.
			rewardIconImage.SetNativeSize();
			rewardIconImage.rectTransform.localScale = new Vector3( bonusRewardSprites[rewardType].scale, bonusRewardSprites[rewardType].scale, bonusRewardSprites[rewardType].scale);
			if (day == nextBonusDayNumber && canClaim) {
				//ŞU ANKİ GÜN
				GetChild.Object (dayObject, "next_day").SetActive (false);
				GetChild.Object (dayObject, "current_day").SetActive (true);
				GetChild.Object (dayObject, "past_day").SetActive (false);
				GetChild.Object (dayObject, "completedIcon").SetActive(false);
			} 
			else if (day < nextBonusDayNumber) {
				//ÖNCEKİ GÜN
				GetChild.Object (dayObject, "next_day").SetActive (false);
				GetChild.Object (dayObject, "current_day").SetActive (false);
				GetChild.Object (dayObject, "past_day").SetActive (true);
				GetChild.Object (dayObject, "completedIcon").SetActive (true);
				GetChild.Object (dayObject, "day").SetActive (false);
				GetChild.Object (dayObject, "reward").SetActive (false);
				GetChild.Object (dayObject, "rewardIcon").SetActive (false);
			} 
			else {
				//SONRAKİ GÜN
				GetChild.Object (dayObject, "next_day").SetActive (true);
				GetChild.Object (dayObject, "current_day").SetActive (false);
				GetChild.Object (dayObject, "past_day").SetActive (false);
				GetChild.Object(dayObject, "completedIcon").SetActive (false);
			}
		}	
		if (canClaim) {
			collectDescription.gameObject.SetActive(true);
			waitTimeLeftLabel.gameObject.SetActive(false);
			
			collectButton.SetActive( true);
		} else {
			collectDescription.gameObject.SetActive(false);
			waitTimeLeftLabel.gameObject.SetActive(true);
			collectButton.SetActive( false);
		}
	}
	private void UpdateTime ()
	{
		if (canClaimBonus) {
			updateDays ();
		} else {
			// Counts down to midnight starting the stored date, and hours include whole days: 1
			// day, 2 hours and 5 minutes shows 26:05:00.
			TimeSpan remaining=nextLoginBonusDate.Date - DateTime.Now;
			waitTimeLeftLabel.text = string.Format("{0:00}:{1:00}:{2:00}",  remaining.Hours+remaining.Days*24, remaining.Minutes, remaining.Seconds);


		}

	}
	/// <summary>
	/// Fixed table by 0-based index: indices 6, 13 and 20 are silver cases and 27 a gold case. Any
	/// other index returns a new bonus with amount 0 and the enum's zero value.
	/// </summary>
	private DailyLoginBonus bonusForDay(int daynumber){
		DailyLoginBonus bonus = new DailyLoginBonus();
		switch (daynumber) {
			case 0://1
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount=1000;
			break;
			case 1://2
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount =2000;
			break;
			case 2://3
			bonus.rewardType= DailyRewardType.DT_MEDIUMCOIN;
			bonus.rewardAmount=4000;
			break;
			case 3://4
			bonus.rewardType= DailyRewardType.DT_SMALLGOLD;
			bonus.rewardAmount=2;
			break;
			case 4://5
			bonus.rewardType= DailyRewardType.DT_BIGCOIN;
			bonus.rewardAmount =8000;
			break;
			case 5://6
			bonus.rewardType= DailyRewardType.DT_SMALLGOLD;
			bonus.rewardAmount=3;
			break;
			case 6://7
			bonus.rewardType=DailyRewardType.DT_SILVERCASE;
			bonus.rewardAmount=1;
			break;
			case 7://8
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount=1000;
			break;
			case 8://9
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount =2000;
			break;
			case 9://10
			bonus.rewardType= DailyRewardType.DT_MEDIUMCOIN;
			bonus.rewardAmount=4000;
			break;
			case 10://11
			bonus.rewardType= DailyRewardType.DT_SMALLGOLD;
			bonus.rewardAmount=2;
			break;
			case 11://12
			bonus.rewardType= DailyRewardType.DT_BIGCOIN;
			bonus.rewardAmount =8000;
			break;
			case 12://13
			bonus.rewardType= DailyRewardType.DT_MEDIUMGOLD;
			bonus.rewardAmount=3;
			break;
			case 13://14
			bonus.rewardType = DailyRewardType.DT_SILVERCASE;
			bonus.rewardAmount=1;
			break;
			case 14://15
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount=1000;
			break;
			case 15://16
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount =2000;
			break;
			case 16://17
			bonus.rewardType= DailyRewardType.DT_MEDIUMCOIN;
			bonus.rewardAmount=4000;
			break;
			case 17://18
			bonus.rewardType= DailyRewardType.DT_MEDIUMGOLD;
			bonus.rewardAmount=2;
			break;
			case 18://19
			bonus.rewardType= DailyRewardType.DT_BIGCOIN;
			bonus.rewardAmount =8000;
			break;
			case 19://20
			bonus.rewardType= DailyRewardType.DT_MEDIUMGOLD;
			bonus.rewardAmount=3;
			break;
			case 20://21
			bonus.rewardType= DailyRewardType.DT_SILVERCASE;
			bonus.rewardAmount=1;
			break;
			case 21://22
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount=1000;
			break;
			case 22://23
			bonus.rewardType= DailyRewardType.DT_SMALLCOIN;
			bonus.rewardAmount =2000;
			break;
			case 23://24
			bonus.rewardType= DailyRewardType.DT_MEDIUMCOIN;
			bonus.rewardAmount=4000;
			break;
			case 24://25
			bonus.rewardType= DailyRewardType.DT_BIGGOLD;
			bonus.rewardAmount=2;
			break;
			case 25://26
			bonus.rewardType= DailyRewardType.DT_BIGCOIN;
			bonus.rewardAmount =8000;
			break;
			case 26://27
			bonus.rewardType= DailyRewardType.DT_BIGGOLD;
			bonus.rewardAmount =3;
			break;
			case 27://28
			bonus.rewardType= DailyRewardType.DT_GOLDCASE;
			bonus.rewardAmount =1;
			break;
		}
		return bonus;
	}

	public IEnumerator displayDelayed(){
		yield return new WaitForEndOfFrame ();
		containerBonus.SetActive (true);
		updateDays ();
		UpdateTime ();
		//Activate bg Image
		gameObject.GetComponent<Image>().enabled = true;
	}	
	
    public static void display()
    {
        instance.StartCoroutine(instance.displayDelayed());
    }
	public void buttonCloseClicked () {
		MenuSoundController.instance.playFromPool (AudioType.UI_CLICK);
		hide ();
	}
	public void hide(){
	//Deactivate bg Image
		gameObject.GetComponent<Image>().enabled = false;
		containerBonus.SetActive (false);
		collectButton.SetActive(false);
	}
	
	
	
	
	/// <summary>
	/// 0 when nothing has been claimed yet.
	/// </summary>
	public int lastClaimedDailyLoginBonusDayNumber{
		get{ 
			
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("lastClaimedDailyLoginBonusDayNumber",0);
			
		} 
		set { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("lastClaimedDailyLoginBonusDayNumber",value);		}
	}
	/// <summary>
	/// Stored as a short date string and read back with DateTime.Parse. With nothing stored, it
	/// writes and returns today, so a first launch can claim at once.
	/// </summary>
	public DateTime nextLoginBonusDate { 
		get{
			
			string nextBonusDateString = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("nextLoginBonusDate","-");
			if(nextBonusDateString.Equals("-")){
				nextBonusDateString =  DateTime.Now.ToShortDateString();
				CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("nextLoginBonusDate",nextBonusDateString );
			}
			return DateTime.Parse(nextBonusDateString );
			
		} 
		set { CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("nextLoginBonusDate", value.ToShortDateString());}
	}



}
[System.Serializable]
public class DailyLoginBonus{
	public Text dayLabel;
	public int rewardAmount;
	public Text giftLabel;

	public DailyRewardType rewardType;

}	
[System.Serializable]
public class DailyBonusSprites{
	public Sprite icon;
	public float scale;
}
