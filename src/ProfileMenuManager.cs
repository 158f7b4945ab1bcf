/*
 * Runs a profile menu with profile, missions, daily missions and settings panels, plus a language
 * list. Awake collects the localization languages, and Start fills two in-memory mission lists
 * with fixed entries, shows level, XP and VIP progress from DataController, builds a row for each
 * mission not yet marked as collected in ObscuredPrefs, and builds the language rows. Collecting a
 * mission checks its completed flag, stores a per-id flag, pays the prize and removes the row;
 * because of that flag, later builds skip the mission. The settings sliders keep volumes as whole
 * percentages while writing the raw 0 to 1 values to DataController. MissionListItem keeps its own
 * copy of a MissionItem and mirrors each setter onto its UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// This is a value type, so GetMission hands out a copy: changing that copy leaves the list item
/// untouched.
/// </summary>
public struct MissionItem
{
   public string id;
   public string title;
   public string decription;
   public int progressPercent;
   public bool completed;
   public PrizeType prizeType;
   public int prizeValue;

   public MissionItem(string Id, string Title, string Decription,int ProgressPercent,bool Completed, PrizeType PrizeType,int PrizeValue)
   {
      id = Id;
      title = Title;
      decription = Decription;
      progressPercent = ProgressPercent;
      completed = Completed;
      prizeType = PrizeType;
      prizeValue = PrizeValue;
   }
}

public class MissionListItem : MonoBehaviour
{
   public Image missionPic;
   public Image progressFull;
   public Image missionCompleted;
   
   public Text title;
   public Text desc;

   public Image prizeCase;
   public Image prizeGold;
   public Image prizeMoney;
   public Text prizeValue;
   public Button buttonCollect;
   
   /// <summary>
   /// This copy is what the collect logic reads, so the setters below decide whether a mission can
   /// be collected.
   /// </summary>
   private MissionItem _mission;

   public void SetMission(MissionItem mission)
   {
      _mission = mission;
      title.text = mission.title;
      desc.text = mission.decription;
      prizeValue.text = mission.prizeValue.ToString();
      missionCompleted.gameObject.SetActive(mission.completed);
      // A percent of 52 gives a fill of 0.52.
      progressFull.fillAmount = mission.progressPercent/100f;
      // All three icons are hidden first and then at most one is shown; any other prize type shows
      // none.
      prizeCase.gameObject.SetActive(false);
      prizeGold.gameObject.SetActive(false);
      prizeMoney.gameObject.SetActive(false);
      
      if (mission.prizeType == PrizeType.CASE)
      {
         prizeCase.gameObject.SetActive(true);
      }else if (mission.prizeType == PrizeType.GOLD)
      {
          prizeGold.gameObject.SetActive(true);
      }else if (mission.prizeType == PrizeType.COIN)
      {
          prizeMoney.gameObject.SetActive(true);
      }
   }

   public MissionItem GetMission()
   {
      return _mission;
   }
   
   public void SetTitle(string Title)
   {
      _mission.title = Title;
      title.text = Title;
   }
   
   public void SetDescription(string Description)
   {
      _mission.decription = Description;
      desc.text = Description;
   }
   
   public void SetPrizeType(PrizeType PrizeType)
   {
      // Only the stored value changes; the prize icons keep their state until SetMission runs
      // again.
      _mission.prizeType = PrizeType;
   }
   
   public void SetPrizeValue(int Prize)
   {
      _mission.prizeValue = Prize;
      prizeValue.text = Prize.ToString();  
   }
   
   public void SetProgressPercent(int ProgressPercent)
   {
      _mission.progressPercent = ProgressPercent;
      progressFull.fillAmount = ProgressPercent/100f;  
   }

   public void SetIsCompleted(bool Completed)
   {
      _mission.completed = Completed;
      missionCompleted.gameObject.SetActive(Completed);   
   }
}

public class ProfileMenuManager : MonoBehaviour
{
   public GameObject panelProfile,panelMissions,panelDailyMissions,panelSettings;
   
   public Image profilePic;
   public Text playerName;
   public Text level;
   public Image levelProgress;
   public Text levelXp;
   public Text vipLevelCurrent;
   public Text vipLevelNext;
   public Image vipProgressBar;
   public Text vipProgress;
   //Stats part
   public Text victoriesValue;
   public Text ownedCarsCountValue;
   public Text bestTimeValue;
   public Text wonGameValue;
   public Text TotalEarnedValue;

   public Text effectsTitle;
   public Text effectsValue;
   
   public Text musicTitle;
   public Text musicValue;
   
   public Text revertPurchasesTitle;
   
   public Text notificationsTitle;
   public Toggle notificationsButtonToggle;
   
   public Text LanguageTitle;
   
   
   
   public GameObject scrollMissionsContent;
   public GameObject scrollDailyMissionsContent;
   public GameObject scrollLanguagesContent;
   public GameObject missionPrefab;
   public GameObject dailyMissionPrefab;
   public GameObject languagePrefab;
   
   public Slider effectsSlider;
   public Slider musicSlider;

   public GameObject[] barButtons;
    public Sprite[] languageSprites;
   
   ArrayList missions = new ArrayList();
   ArrayList dailyMissions = new ArrayList();

   public Dictionary<string, string> stringToLanguageCodes=new Dictionary<string, string>();
   public Dictionary<string, string> languageCodesToString=new Dictionary<string, string>();

   int effectsLevel;
   int musicLevel;
   bool notificationsEnabled;
   int selectedLanguageId;
   
   
   private static ProfileMenuManager _instance;

   /// <summary>
   /// Lazy lookup of the scene instance, cached after the first hit.
   /// </summary>
   public static ProfileMenuManager instance
   {
      get
      {
         if (_instance == null)
         {
            _instance = (ProfileMenuManager) FindObjectOfType(typeof(ProfileMenuManager));
         }
         return _instance;
      }
   }

   
    // Start is called before the first frame update
    void Start()
    {
        SetActivePanel(ProfileWindowType.PROFILE);
        // Ids become suffixes of the ObscuredPrefs keys, so they must stay unique and stable, or
        // collected flags will attach to the wrong mission.
        missions.Add(new MissionItem("1","EPIC JOURNEY I","Reach level 2",100,false,PrizeType.CASE,1));
        missions.Add(new MissionItem("2","EPIC JOURNEY II","Reach level 3",22,false,PrizeType.GOLD,20));
        missions.Add(new MissionItem("3","EPIC JOURNEY III","Reach level 4",32,false,PrizeType.GOLD,10));
        missions.Add(new MissionItem("4","EPIC JOURNEY VI","Reach level 5",52,false,PrizeType.COIN,62500));
        missions.Add(new MissionItem("5","EPIC JOURNEY V","Reach level 6",100,true,PrizeType.COIN,72500));
        
        dailyMissions.Add(new DailyMission("1","COMPLETE 5 DAILY ASSIGNMENTS","3/5",60,false,PrizeType.CASE,1));
        dailyMissions.Add(new DailyMission("2","COMPLETE 10 RACE","5/10",50,false,PrizeType.GOLD,20));

        playerName.text = DataController.instance.playerName;
        level.text = "SEVİYE " + DataController.instance.playerLevel;
        // The casts to float avoid integer division; for example, 30 XP out of a 120 XP level
        // maximum gives a fill of 0.25.
        levelProgress.fillAmount = (float)DataController.instance.playerXP/ (float) DataController.instance.getMaxXpForLevel(DataController.instance.playerLevel);
        levelXp.text = DataController.instance.playerXP.ToString();
        vipLevelCurrent.text = "LEVEL " + DataController.instance.playerVipLevel;
        vipLevelNext.text = "LEVEL " + (DataController.instance.playerVipLevel+1) ;
        // Computed the same way as the XP bar, from vipPoint over the maximum for the current VIP
        // level.
        vipProgressBar.fillAmount = (float)DataController.instance.vipPoint/(float)DataController.instance.getMaxVipPointForVipLevel(DataController.instance.playerVipLevel);
        vipProgress.text = DataController.instance.vipPoint.ToString();

        InitMissions();
        InitDailyMissions();
        // Languages must be built before SetActiveLanguage, which searches the row labels for a
        // match. Awake has already filled the dictionary by the time Start runs.
        InitLanguages(stringToLanguageCodes);
        SetActiveLanguage(LocalizationManager.CurrentLanguage);
        // Volumes from 0 to 1 become whole percentages by truncation, so 0.755 gives 75.
        effectsLevel = (int)(DataController.instance.sfxVolume *100);
        musicLevel = (int) (DataController.instance.musicVolume*100);
        // The notification state starts off on every Start, and it is kept only in this field.
        notificationsEnabled = false;

    }

   private void Awake()
    {
        // The names are sorted before insertion and used as both key and value; Dictionary.Add
        // throws on a duplicate name.
        List<string> allLanguages = I2.Loc.LocalizationManager.GetAllLanguages();
        allLanguages.Sort();
        foreach (var language in allLanguages)
        {
            stringToLanguageCodes.Add(language, language);
        }
        
        
    }

    public void Display()
    {
        gameObject.SetActive(true);
    }

   public void Hide()
   {
       gameObject.SetActive(false);
   }

   public void SetActivePanel(ProfileWindowType type)
   {
      foreach (var barButton in barButtons)
      {
         // Every bar button is reset to light grey, and only the selected one is darkened below.
         barButton.gameObject.GetComponent<Image>().color = new Color32(221,221,221,255);   
      }
      
      panelProfile.SetActive(false);
      panelMissions.SetActive(false);
      panelDailyMissions.SetActive(false);
      panelSettings.SetActive(false);
      
      // The index is the enum value minus one, so barButtons must follow the ProfileWindowType
      // order with PROFILE at 1. ACHIEVEMENTS has no branch below, so selecting it hides all four
      // panels.
      barButtons[(int)type-1].gameObject.GetComponent<Image>().color = new Color32(200,200,200,255);
      
      if (type == ProfileWindowType.PROFILE)
      {
         panelProfile.SetActive(true);
      }
      else if (type == ProfileWindowType.MISSIONS)
      {
          panelMissions.SetActive(true);
      }else if (type == ProfileWindowType.DAILYMISSIONS)
      {
          panelDailyMissions.SetActive(true);
      }else if (type == ProfileWindowType.SETTINGS)
      {
          // The slider and toggle values are written before the panel appears, so it opens showing
          // the stored levels.
          InitSettingsPanelValues();
          panelSettings.SetActive(true);
      }
   }

   #region MISSIONS

   public void InitMissions()
   {
      foreach (MissionItem mission in missions)
      {
         // A mission already collected gets no row.
         if (ObscuredPrefs.GetBool("MissionCollected_" + mission.id, false))
         {
            continue;
         }
         GameObject g = Instantiate(missionPrefab);
         MissionListItem item = g.GetComponent<MissionListItem>();
         item.SetMission(mission);

         // Each pass captures its own mission copy, so the button reports the right id.
         item.buttonCollect.onClick.AddListener(() =>
         {
             OnMissionCollectClicked(mission.id);
         });
         
         // With worldPositionStays set to false, the prefab keeps its own local layout inside the
         // scroll content.
         g.transform.SetParent(scrollMissionsContent.transform,false);
      }
   }
   
   public void ClearMissions()
   {
      foreach (Transform child in scrollMissionsContent.transform)
      {
         Destroy(child.gameObject);
      }
   }

   /// <summary>
   /// Destroys only the first row whose id matches.
   /// </summary>
   public void RemoveMissionById(string Id)
   {
      foreach (Transform child in scrollMissionsContent.transform)
      {
         if (child.GetComponent<MissionListItem>().GetMission().id == Id)
         {
            Destroy(child.gameObject);
            break;
         }
      }
   }

   public MissionListItem GetMissionItemById(string Id)
   {
      foreach (Transform child in scrollMissionsContent.transform)
      {
         if (child.GetComponent<MissionListItem>().GetMission().id == Id)
         {
            return child.GetComponent<MissionListItem>();
         }
      }

      // Returned when no row has this id.
      return null;
   }
   public void OnMissionCollectClicked(String Id)
   {
      MissionItem mission = GetMissionItemById(Id).GetMission();
      // An incomplete mission ignores the click, with no flag and no prize.
      if (!mission.completed)
      {
         return;
      }
      // The flag is stored before the prize is paid and the row is removed, so the mission is
      // skipped on every later build.
      ObscuredPrefs.SetBool("MissionCollected_" + Id, true);
      GivePrize(mission.prizeType, mission.prizeValue);
      RemoveMissionById(Id);
   }

   /// <summary>
   /// A collected prize: coins, golds, or that many cases to the inventory.
   /// </summary>
   void GivePrize(PrizeType prizeType, int prizeValue)
   {
      if (prizeType == PrizeType.COIN)
      {
         DataController.instance.addCoins(prizeValue, CoinTransactionType.GAMEPLAY);
      }
      else if (prizeType == PrizeType.GOLD)
      {
         DataController.instance.golds += prizeValue;
      }
      else if (prizeType == PrizeType.CASE)
      {
         // For example, a CASE prize of 1 adds one default-constructed Case. A value of zero or
         // less adds none, and the inventory screen is not refreshed here.
         for (int i = 0; i < prizeValue; i++)
         {
            InventoryController.instance.AddCase(new Case());
         }
      }
   }
   
   #endregion

   #region DAILYMISSIONS

   public void InitDailyMissions()
   {
      foreach (DailyMission mission in dailyMissions)
      {
         // A separate key prefix keeps daily ids such as "1" apart from mission ids of the same
         // value.
         if (ObscuredPrefs.GetBool("DailyMissionCollected_" + mission.id, false))
         {
            continue;
         }
         GameObject g = Instantiate(dailyMissionPrefab);
         DailyMissionListItem item = g.GetComponent<DailyMissionListItem>();
         item.SetMission(mission);

         item.buttonCollect.onClick.AddListener(() =>
         {
             OnDailyMissionCollectClicked(mission.id);
         });
         
         g.transform.SetParent(scrollDailyMissionsContent.transform,false);
      }
   }
   
   public void ClearDailyMissions()
   {
      foreach (Transform child in scrollDailyMissionsContent.transform)
      {
         Destroy(child.gameObject);
      }
   }

   public void RemoveDailyMissionById(string Id)
   {
      foreach (Transform child in scrollDailyMissionsContent.transform)
      {
         if (child.GetComponent<DailyMissionListItem>().GetMission().id == Id)
         {
            Destroy(child.gameObject);
            break;
         }
      }
   }

   public DailyMissionListItem GetDailyMissionItemById(string Id)
   {
      foreach (Transform child in scrollDailyMissionsContent.transform)
      {
         if (child.GetComponent<DailyMissionListItem>().GetMission().id == Id)
         {
            return child.GetComponent<DailyMissionListItem>();
         }
      }

      return null;
   }
   public void OnDailyMissionCollectClicked(String Id)
   {
      // Same flow as OnMissionCollectClicked, against the daily list and its own prefs keys.
      DailyMission mission = GetDailyMissionItemById(Id).GetMission();
      if (!mission.completed)
      {
         return;
      }
      ObscuredPrefs.SetBool("DailyMissionCollected_" + Id, true);
      GivePrize(mission.prizeType, mission.prizeValue);
      RemoveDailyMissionById(Id);
   }
   #endregion

   #region PROFILE

   public void OnProfileButtonClick()
   {
       SetActivePanel(ProfileWindowType.PROFILE);
   }
   
   public void OnMissionsButtonClick()
   {
       SetActivePanel(ProfileWindowType.MISSIONS);
  }
   
   public void OnDailyMissionsButtonClick()
   {
       SetActivePanel(ProfileWindowType.DAILYMISSIONS);
   }
   
    public void OnAchievementsButtonClick()
    {
        SetActivePanel(ProfileWindowType.ACHIEVEMENTS);
    }
   
   public void OnSettingsButtonClick()
   {
       SetActivePanel(ProfileWindowType.SETTINGS);
   }

   #endregion

   #region SETTINGS
   
   public void InitSettingsPanelValues()
   {
      // The label puts the sign first, so 75 shows as "%75".
      effectsValue.text = "%" + effectsLevel;
      effectsSlider.value = effectsLevel/100f;
      musicValue.text = "%" + musicLevel;
      musicSlider.value = musicLevel/100f;
      notificationsButtonToggle.isOn = notificationsEnabled ;
   }
   
   public void OnEffectsProgressValueChanged()
   {
       // The slider's raw value goes to DataController, while the label shows the truncated
       // percentage.
       effectsLevel =(int)(effectsSlider.value*100);
       effectsValue.text = "%" + effectsLevel ;  
       DataController.instance.sfxVolume = effectsSlider.value;
   }
   
   public void OnMusicProgressValueChanged()
   {
      musicLevel = (int)(musicSlider.value * 100);
      musicValue.text = "%" + musicLevel;   
       DataController.instance.musicVolume = musicSlider.value;
   }

   public void OnNotificationsToggleButtonClick(bool val)
   {
       // The state is read from the toggle itself rather than from the event argument.
       notificationsEnabled = notificationsButtonToggle.isOn;
       Debug.Log("Notification changed:" + notificationsEnabled);
   }

   public void OnRevertPurchasesClick()
   {
       Debug.Log("RevertPurchases Clicked");
       AppStore.RestorePurchases();
   }

   #endregion

   #region LANGUAGES

   Sprite GetLanguageSprite(string language)
   {
       // A name's position in this list is its index into languageSprites, so the sprites must be
       // kept in this order.
       string[] languages = {"Turkish", "English", "French", "German", "Portuguese", "Spanish", "Danish", "Greek", "Italian", "Russian", "Dutch", "Chinese"
           ,"Korean","Polish","Swedish","Norwegian","Czech","Finnish","Romanian","Vietnamese","Hindi","Arabic","Japanese"};
      
       for( int index = 0; index < languages.Length;index++) 
       {
           var lg = languages[index];
           if (language == lg)
           {
               // For example, "French" sits at index 2 and returns languageSprites[2] when the
               // array has at least three entries.
               if (languageSprites.Length > index)
                   return languageSprites[index];

               break;
           }
       }
       
        // A name not in the list, or one past the end of the array, gets an empty new Sprite.
        return new Sprite();
   }
   public void InitLanguages(Dictionary<string, string> languages)
   {
       
       foreach (KeyValuePair<string,string> language in languages)
       {
           GameObject g = Instantiate(languagePrefab);
           g.transform.Find("Flag").GetComponent<Image>().sprite =  GetLanguageSprite(language.Value);
           // This label is later compared by SetActiveLanguage, so it must equal the language name
           // exactly.
           g.transform.Find("TextLanguage").GetComponent<Text>().text = language.Value;
           g.GetComponent<Button>().onClick.AddListener(() =>
           {
               OnLanguageSelected(language.Value);
           });
           g.transform.SetParent(scrollLanguagesContent.transform, false);
       }
   }

   public void OnLanguageSelected(string language)
   {
       SetActiveLanguage(language);
       // The row highlight changes first, and then the localization language is switched.
       LocalizationManager.CurrentLanguage = language;
       Debug.Log("Language changed:" + language);
   }
   
   public void SetActiveLanguage(string language)
   {
       foreach (Transform child in scrollLanguagesContent.transform)
       {
           // Only an exact text match is highlighted; an unknown name leaves every row unmarked.
           if (child.Find("TextLanguage").GetComponent<Text>().text == language)
           {
               child.Find("ImageSelected").gameObject.SetActive(true);
           }
           else
           {
               child.Find("ImageSelected").gameObject.SetActive(false);
           }
       }
   }
   
   #endregion

}
