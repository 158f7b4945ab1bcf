/*
 * Runs the store screen: tabs for gold, cases, packages and the black market, coin purchases of
 * cases, a preview of the cards a case can drop, and real-money packs bought through AppStore.
 * Display opens a tab through TabButtonClicked, which hides every panel and then shows the ones
 * for that tab. ShowCaseCards and CloseCaseInfo swap the case preview with the cases tab. A paid
 * ticket pack raises the static ticketPurchased event.
 */
using UnityEngine;
using UnityEngine.UI;
using Services;

public class ShopManager : MonoBehaviour {

    public delegate void ticketPurchasedHandler();
    /// <summary>
    /// Raised after a paid ticket pack has been added to the player's tickets.
    /// </summary>
    public static event ticketPurchasedHandler ticketPurchased;

    private static ShopManager _instance;

    /// <summary>
    /// The store hides its own object, so the search takes inactive objects too.
    /// </summary>
    public static ShopManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Takes the first ShopManager found, so at least one must exist; with none, the
                // index throws.
                _instance = Resources.FindObjectsOfTypeAll<ShopManager>()[0];
            }
            return _instance;
        }
    }

    public GameObject GoldPackagesTab;
    public GameObject CagesTab;
    public GameObject SpecialTab;
    public GameObject BlackMarketTab;
    public GameObject VIPLevel;
    public GameObject Tabs;
    public GameObject CaseInfo;
    public GameObject SelectedCaseInfo;
    public GameObject SelectedCaseCardsContainer;
    public GameObject CardPrefab;
    public GameObject[] TabButtons;
    /// <summary>
    /// Coin price of each case, indexed by CaseTypes.
    /// </summary>
    public int[] casePrices;

    /// <summary>
    /// Set by ShowCaseCards to the case being previewed.
    /// </summary>
    private CaseTypes selectedCaseType = new CaseTypes();

    public void Display(StoreTypes storeType)
    {
        gameObject.SetActive(true);
        // The store type is used as the tab index, so StoreTypes values must follow the order of
        // TabButtons.
        TabButtonClicked((int)storeType);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-enables every tab button and hides every panel, then disables the pressed button to mark
    /// it as the open tab; the case preview is closed on each tab change.
    /// </summary>
    public void TabButtonClicked(int tabID)
    {
        foreach (GameObject tabButton in TabButtons)
        {
            tabButton.GetComponent<Button>().interactable = true;
        }

        GoldPackagesTab.SetActive(false);
        CagesTab.SetActive(false);
        CaseInfo.SetActive(false);
        SpecialTab.SetActive(false);
        BlackMarketTab.SetActive(false);
        VIPLevel.SetActive(false);
        Tabs.SetActive(false);
        // An id outside TabButtons throws here before the switch; default only logs for in-range
        // ids with no case.
        TabButtons[tabID].GetComponent<Button>().interactable = false;

        switch ((StoreTypes)tabID)
        {
            case StoreTypes.Gold:
                Tabs.SetActive(true);
                GoldPackagesTab.SetActive(true);
                VIPLevel.SetActive(true);
                break;
            case StoreTypes.Cases:
                Tabs.SetActive(true);
                CagesTab.SetActive(true);
            break;
            case StoreTypes.Packages:
                Tabs.SetActive(true);
                SpecialTab.SetActive(true);
                VIPLevel.SetActive(true);
            break;
            case StoreTypes.BlackMarket:
                Tabs.SetActive(true);
                BlackMarketTab.SetActive(true);
            break;
            default:
                Debug.Log("Tab Button Can not found");
            break;
        }


    }


    public void CaseButtonOnClick(int type)
    {
        // The coins are checked before anything is removed, so a failed purchase leaves coins and
        // inventory unchanged.
        if (DataController.instance.coins < casePrices[type])
        {
            PopupController.display("SORRY", "You don't have enough coins");
            PopupController.addButton("OK", null, PopupButtonColor.YELLOW);
            return;
        }
        DataController.instance.removeCoins(casePrices[type], CoinTransactionType.PURCHASECASE);
        // The case is marked as bought with coins and handed to the inventory.
        Case tempCase = new Case { type = (CaseTypes)type, optaining = CaseObtainingTypes.PURCHASECOIN };
        InventoryController.instance.AddCase(tempCase);
        Debug.Log("Case sent to Inventory !!");
    }

    public void ShowCaseCards(int type)
    {
        CaseInfo.SetActive(true);
        CagesTab.SetActive(false);
        VIPLevel.SetActive(false);
        selectedCaseType = (CaseTypes)type;
        string cardName = string.Empty;
        int cardCount   = 0;
        Color txtColor  = Color.white;
        Color imageColor = Color.white;
        // Bronze, silver, gold and extreme cases show 2, 3, 4 and 5 cards; any other type shows an
        // empty name and no cards.
        switch ((CaseTypes)type)
        {
            case CaseTypes.BRONZE:
                cardName    = "BRONZ";
                cardCount   = 2;
            break;
            case CaseTypes.SILVER:
                cardName    = "GÜMÜŞ";
                cardCount   = 3;
            break;
            case CaseTypes.GOLD:
                cardName    = "ALTIN";
                cardCount   = 4;
            break;
            case CaseTypes.EXTREME:
                cardName    = "EXTREME";
                cardCount   = 5;
            break;
            default:
            break;
        }

        GetChild.Image(SelectedCaseInfo, "cardIcon").sprite     = InventoryController.instance.caseIcons[type];
        GetChild.Text(SelectedCaseInfo, "cardName").text        = cardName;
        GetChild.Text(SelectedCaseInfo, "cardDesc").text        = cardCount + " kart düşürür";

        // Old preview cards are destroyed; Unity destroys them at the end of the frame.
        foreach (Transform item in SelectedCaseCardsContainer.transform)
        {
            Destroy(item.gameObject);
        }

        for (int x = 0;x < cardCount; x++)
        {
            GameObject CurrentCardGO    = Instantiate(CardPrefab);
            CurrentCardGO.transform.SetParent(SelectedCaseCardsContainer.transform);
            // The card takes the container's scale and z is set to 0 so it lies in the UI plane.
            CurrentCardGO.transform.localScale      = (SelectedCaseCardsContainer.transform).localScale;
            CurrentCardGO.transform.localPosition   = new Vector3(CurrentCardGO.transform.localPosition.x, CurrentCardGO.transform.localPosition.y, 0);
            // Preview cards get a random card type and car group and stage 0, so their stars are
            // all hidden.
            Card previewCard                        = new Card { type = CaseOpeningManager.RandomEnumValue<CardTypes>(), carGroup = CaseOpeningManager.RandomEnumValue<CarGroups>(), stage = 0, count = 1 };

            SetCardInfos(CurrentCardGO, previewCard);
            SetCardStageStars(GetChild.Object(CurrentCardGO, "Stars"), previewCard.stage);
        }

    }

    public void CloseCaseInfo()
    {
        CaseInfo.SetActive(false);
        CagesTab.SetActive(true);
        VIPLevel.SetActive(true);
    }

    /// <summary>
    /// Shows the first currentStage stars and hides the rest, e.g. stage 3 with 5 stars shows 3.
    /// </summary>
    public static void SetCardStageStars(GameObject stars, int currentStage)
    {
        for (int i = 0; i < stars.transform.childCount; i++)
        {
            if (i < currentStage)
                stars.transform.GetChild(i).gameObject.SetActive(true);
            else
                stars.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void SetCardInfos(GameObject cardObject,Card card)
    {
        InventoryItemType   type        = GetCardTag(card.type);
        // DRAW cards get no colour here and keep the prefab's background.
        if (type == InventoryItemType.BLUEPRINT)
        {
            GetChild.Image(cardObject).color = GameColors.blueprintCardBgColor;
        }
        else if (type == InventoryItemType.UPGRADE)
        {
            GetChild.Image(cardObject).color = GameColors.upgradeCardBgColor;
        }
        else if (type == InventoryItemType.CUSTOMIZATION)
        {
            GetChild.Image(cardObject).color = GameColors.customizationCardBgColor;
        }

        GetChild.Text(cardObject, "Name").text = card.type.ToString();
        GetChild.Text(cardObject, "Type").text = type.ToString();
        GetChild.Image(cardObject, "Icon").sprite = InventoryController.instance.cardIcons[(int)card.type];
        GetChild.Image(cardObject, "Icon").SetNativeSize();
        GetChild.Image(cardObject, "Class").sprite = AllCarsController.instance.classIcons[(int)card.carGroup];
        SetCardStageStars(GetChild.Object(cardObject, "Stars"), card.stage);
        // The card object is named after its inventory tag, not its card type.
        cardObject.name = type.ToString();
    }

    public void CaseOpenOnClick()
    {

    }

    /// <summary>
    /// A real-money gold or ticket pack goes through the app store; only a paid one is added.
    /// </summary>
    public void PackButtonOnClick(string id)
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // The callback runs with the purchase result; an unpaid purchase grants nothing.
        AppStore.Purchase(id, delegate(bool paid)
        {
            if (!paid)
            {
                return;
            }
            // The id is looked up in both gold and ticket packs, so each pack found adds its
            // amount.
            GoldPackData goldPack = ApplicationController.instance.storedata.getGoldPackWithID(id);
            TicketPackData ticketPack = ApplicationController.instance.storedata.getTicketPackWithID(id);
            if (goldPack != null)
            {
                DataController.instance.golds += goldPack.golds;
            }
            if (ticketPack != null)
            {
                DataController.instance.tickets += ticketPack.ticket;
                // The event is raised only when it has subscribers.
                if (ticketPurchased != null)
                {
                    ticketPurchased();
                }
            }
        });
    }

    public void buttonOfferClicked(FreeOffer offer)
    {
        MenuSoundController.instance.playFromPool(AudioType.UI_CLICK);
        // Only marks the offer as started.
        offer.offerData.offerStarted = true;
    }

    public InventoryItemType GetCardTag(CardTypes type)
    {
        // UPGRADE is the fallback for any card type not listed below.
        InventoryItemType returnType = InventoryItemType.UPGRADE;
        switch (type)
        {
            case CardTypes.ENGINE:
            case CardTypes.ECU:
            case CardTypes.GEARBOX:
            case CardTypes.TIRE:
            case CardTypes.CHIP:
            case CardTypes.NITRO:
                returnType = InventoryItemType.UPGRADE;
                break;

            case CardTypes.PAINT:
            case CardTypes.DECAL:
            case CardTypes.RIM:
            case CardTypes.WINDOW:
            case CardTypes.NEON:
            case CardTypes.CALIPER:
                returnType = InventoryItemType.CUSTOMIZATION;
                break;

            case CardTypes.DRAW:
                returnType = InventoryItemType.DRAW;
                break;

            case CardTypes.BLUEPRINT:
                returnType = InventoryItemType.BLUEPRINT;
                break;

            default:

                break;
        }
        return returnType;
    }

}
