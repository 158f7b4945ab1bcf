/*
 * Keeps the top menu labels for name, coins, golds, fuels, tickets, level and VIP level in line
 * with DataController and FuelDataController. Start fills each label once. OnEnable hooks the
 * update handlers to the static change events, and OnDisable unhooks them. Each handler reads the
 * current value again from the data source instead of receiving it. Display and Hide switch the
 * container on and off, and a lazily found static instance gives other code a way to reach the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopMenuController : MonoBehaviour
{
    #region Variables  
    
    // Objects
    public GameObject containerGO;
    public GameObject backButtonGO;
    public GameObject dailyBonusButtonGO;
    public RectTransform profileButton;
    public Text nameLabel;
    public Text coinsLabel;
    public Text goldsLabel;
    public Text fuelsLabel;
	public Text ticketsLabel;
    public Text levelLabel;
    public Text vipLevelLabel;
    public Image levelBar;
    public GameObject topMenu;
    
    // VARS
    private int oldCoins = -1;
    private int oldGolds = -1;
    private int oldFuels = -1;
	private int oldTickets = -1;
    private float oldLevel = -1;
    private float oldVipLevel = -1;
    private static TopMenuController _instance;
    
    public FuelManager fuelManager;
    
    public static float coinChangeAnimationDuration=1;
	public static float ticketChangeAnimationDuration=1;
    public static float levelChangeAnimationDuration=1;
    /// <summary>
    /// Returns the cached instance, or searches the scene on first use; the result is null if no
    /// such component exists.
    /// </summary>
    public static TopMenuController instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType(typeof(TopMenuController)) as TopMenuController;
            }
            return _instance;
        }
    }
    #endregion
    
    #region Start

    // Use this for initialization
    void Start()
    {
        // Claims the singleton slot, replacing whatever the getter may have found before.
        _instance = this;
        
        nameLabel.text = DataController.instance.playerName;
        
        oldCoins = DataController.instance.coins;
        coinsLabel.text = oldCoins.ToString("N0");
        
        oldGolds = DataController.instance.golds;
        goldsLabel.text = oldGolds.ToString("N0");
        
        oldFuels = FuelDataController.fuels;
        fuelsLabel.text = oldFuels.ToString("N0");
		
		oldTickets = DataController.instance.tickets;
        ticketsLabel.text = oldTickets.ToString("N0");
        
        oldLevel = DataController.instance.level;
        oldVipLevel = DataController.instance.playerVipLevel;
        levelLabel.text = DataController.instance.playerLevel.ToString("N0");
        // The bar shows the fractional progress, so a level of 4.35 with playerLevel 4 fills it to
        // 0.35.
        levelBar.fillAmount = DataController.instance.level-DataController.instance.playerLevel;
        
        // Replaces the plain count set above with current over maximum, for example 3/5.
        fuelsLabel.text = FuelDataController.fuels.ToString()+"/"+FuelDataController.maxFuel;
        vipLevelLabel.text = DataController.instance.playerVipLevel.ToString();

    }
    #endregion
    
    public void Display()
    {
        containerGO.SetActive(true);
    }
    
    public void Hide()
    {
        containerGO.SetActive(false);
    }

    #region Events
    #region Register / Remove

    /// <summary>
    /// OnEnable runs before Start, so a change event raised in between updates a label before Start
    /// sets its initial text.
    /// </summary>
    void OnEnable()
    {
        DataController.coinsChanged += updateCoins;
        DataController.goldsChanged += updateGolds;
		DataController.ticketsChanged += updateTickets;
        DataController.levelChanged += updateLevel;
        DataController.vipLevelChanged +=updateVipLevel;
        FuelDataController.fuelsChanged += updateFuels;
    }

    /// <summary>
    /// The events are static and would otherwise keep invoking the handlers on a disabled or
    /// destroyed menu.
    /// </summary>
    void OnDisable()
    {
        DataController.coinsChanged -= updateCoins;
        DataController.goldsChanged -= updateGolds;
		DataController.ticketsChanged -= updateTickets;
        DataController.levelChanged -= updateLevel;
        DataController.vipLevelChanged -=updateVipLevel;
        FuelDataController.fuelsChanged -= updateFuels;
    }
    #endregion
    #endregion

    #region Functions
    #region Public Functions
    
    public void ShowBackButton(bool state)
    {
        backButtonGO.SetActive(state);
        // Shifts the profile button 135 units along x to make room for the back button, and
        // returns it to 0 when the back button is hidden.
        profileButton.anchoredPosition=new Vector2(state?135:0, 0);
    }
    
    #endregion
    #region Button Clicked

    public void FuelButtonClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
    }
	
	public void LevelButtonClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
    }
	

    public void VipLevelButtonClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Opens the shop directly on the BlackMarket store.
        ShopManager.instance.Display(StoreTypes.BlackMarket);
    }

    #endregion
    #region Animations
    // Coins
    void updateCoins()
    {
        coinsLabel.text=DataController.instance.coins.ToString("N0");
    }
    
    // Golds
    void updateGolds()
    {
        goldsLabel.text=DataController.instance.golds.ToString("N0");
    }

    void updateFuels()
    {
        fuelsLabel.text=FuelDataController.fuels.ToString()+"/"+FuelDataController.maxFuel;
    }

	void updateTickets()
    {
        ticketsLabel.text=DataController.instance.tickets.ToString();
    }
	

    void updateLevel()
    {
        levelLabel.text=DataController.instance.playerLevel.ToString();
        // Uses the same fractional fill as Start.
        levelBar.fillAmount = DataController.instance.level-DataController.instance.playerLevel;
    }
    
    
    void updateVipLevel()
    {
        vipLevelLabel.text=DataController.instance.playerVipLevel.ToString();
    }
    
    #endregion
    

    #endregion
}
