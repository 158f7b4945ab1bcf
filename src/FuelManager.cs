/*
 * Panel for buying fuel for one car with coins at a fixed price per unit. Display stores the
 * CarData. UpdateFuelTexts picks a starting amount to buy, and UpdateCounter draws the bars,
 * amount, price and button states, which the plus and minus buttons then adjust. FullWithCoin
 * charges the coins, adds the fuel, redraws and raises fuelChanged. Each button also sends an
 * analytics event tagged with the screen it came from.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class FuelManager : MonoBehaviour 
{
    public delegate void fuelChangedHandler();
    public static event fuelChangedHandler fuelChanged;


    private static FuelManager _instance;

    public static FuelManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FuelManager>();
            }
            return _instance;
        }
    }




    public GameObject           container           ;
    public Button               fullWithCoinButton  ;
    public Button               plusButton          ;
    public Button               minusButton         ;
    public Text                 carName             ;
    public Text                 currentFuel         ;
    public Text                 fuelFull            ;
    public Text                 priceLabel          ;
    public Text                 counterLabel        ;
    public Image                fuelBarFg           ;
    public Image                fuelBarMg           ;

    /// <summary>
    /// Units selected to buy.
    /// </summary>
    private int                 counter             ;
    private CarData             currentCarData      ;
    private const int           fuelPrice = 300     ;


    /// <summary>
    /// Fill range both bar images are clamped to.
    /// </summary>
    private float maxFuelBar = 0.922f;
    private float minFuelBar = 0.078f;



    public bool isOpen 
    {
        get
        {
            return container.activeSelf;
        }
    }

    

    public void Display(CarData carData)
    {
        container.SetActive(true);
        currentCarData = carData;

         UpdateFuelTexts();

    }

    public void Hide()
    {
        container.SetActive(false);
    }

    public void CloseButtonClicked()
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        Hide();
    }

    public void UpdateFuelTexts()
    {
        int fuel        =   currentCarData.currentFuel  ;
        int tankSize    =   currentCarData.maxFuel      ;
        


        // Starts at the missing fuel, then drops to what the coins afford by integer division:
        // tank 10 with fuel 4 gives 6, but 1000 coins buy only 1000/300 = 3.
        counter = Mathf.Clamp( tankSize - fuel, 0, tankSize);

        if (counter * fuelPrice > DataController.instance.coins)
        {
            counter = DataController.instance.coins / fuelPrice;
        }


        // UpdateCounter, called at the end, resets the buy button from counter; the lasting effect
        // of this branch is the tank-full label.
        if (fuel < tankSize)
        {
            fullWithCoinButton.interactable = true;
            fuelFull.gameObject.SetActive(false);
        }
        else
        {
            fullWithCoinButton.interactable = false;
            fuelFull.gameObject.SetActive(true);
        }

       

        carName.text = currentCarData.name;
        currentFuel.text = fuel + "/" + tankSize;

        


        UpdateCounter();


    }

    void UpdateCounter()
    {
        int fuel                =   currentCarData.currentFuel                                  ;
        int tankSize            =   currentCarData.maxFuel                                      ;
        // The foreground bar shows current fuel and the middle bar current plus selected: fuel 4,
        // counter 3 and tank 10 give fills of 0.4 and 0.7.
        fuelBarFg.fillAmount    =   Mathf.Clamp((float)fuel/tankSize,minFuelBar,maxFuelBar)     ;
        fuelBarMg.fillAmount    =   Mathf.Clamp((float)(fuel+counter)/tankSize,minFuelBar,maxFuelBar);

        counterLabel .text = counter.ToString();

        int price = Mathf.Max(fuelPrice * counter, 0);
        priceLabel.text = price.ToString("N0");


        // Plus stops at the missing fuel and minus at zero.
        plusButton.interactable = counter < tankSize - fuel;
        minusButton.interactable = counter > 0;

        fullWithCoinButton.interactable = counter > 0;

    }

    public void PlusButtonClicked()
    {

        string currentArea = string.Empty;
        // Any scene but the main menu is tagged as a race. In the menu, the garage and race info
        // states are named, and other states send an empty string.
        if (SceneManager.GetActiveScene().name != "mainmenu")
        {
            currentArea = "Race";
        }
        else if (MenuController.menuState == MenuState.GARAGE)
        {
            currentArea = "Garage Menu";
        }
        else if (MenuController.menuState == MenuState.RACEINFO)
        {
            currentArea = "Race Info";
        }
        GGAnalytics.instance.SendUIEvent("Fuel Increse", currentArea); 


        counter = Mathf.Clamp(counter + 1, 0, currentCarData.maxFuel);
        UpdateCounter();
       

    }

    public void MinusButtonClicked()
    {
        string currentArea = string.Empty;
        if (SceneManager.GetActiveScene().name != "mainmenu")
        {
            currentArea = "Race";
        }
        else if (MenuController.menuState == MenuState.GARAGE)
        {
            currentArea = "Garage Menu";
        }
        else if (MenuController.menuState == MenuState.RACEINFO)
        {
            currentArea = "Race Info";
        }
        GGAnalytics.instance.SendUIEvent("Fuel Decrease", currentArea); 

        counter = Mathf.Clamp(counter - 1, 0, currentCarData.maxFuel);
        UpdateCounter();

    }

    public void FullWithCoin()
    {
        string currentArea = string.Empty;
        if (SceneManager.GetActiveScene().name != "mainmenu")
        {
            currentArea = "Race";
        }
        else if (MenuController.menuState == MenuState.GARAGE)
        {
            currentArea = "Garage Menu";
        }
        else if (MenuController.menuState == MenuState.RACEINFO)
        {
            currentArea = "Race Info";
        }
        GGAnalytics.instance.SendUIEvent("Fuel Fuel", currentArea); 

        // fuelPrice for each selected unit; a zero amount does nothing.
        int price = Mathf.Max(fuelPrice * counter, 0);

        if (price > 0)
        {
            // Coins are checked again here. Coins are removed first, then the car gets the fuel,
            // then the redraw recomputes counter from the new fuel level.
            if (DataController.instance.coins >= price)
            {
                DataController.instance.removeCoins(price, CoinTransactionType.UPGRADE);
                currentCarData.addFuel(counter, false);
                UpdateFuelTexts();
                if (fuelChanged != null)
                {
                    fuelChanged();
                }
                GGAnalytics.instance.SendEconSpendEvent(currentCarData.uniqueId, "fuel", price);
            }
            else
            {
                // Short of coins: a popup with one OK button appears and nothing is charged.
                PopupController.display("SORRY", "You don't have enough coins");
                PopupController.addButton("OK", null, PopupButtonColor.YELLOW);

            }
        }


    }


}
