/*
 * Builds the inventory screen from the case and card lists held by InventoryController.
 * RefreshInventories empties Container, creates one prefab per case and per card, fills in its
 * texts, icons, colour and stars, and names each object after its category so that FilterInventory
 * can show or hide rows by name. The chosen filter is stored in currentFilter and applied again at
 * the end of every refresh. EnableTabs disables the tab button whose index equals the filter's
 * enum value. The add and clear actions change InventoryController first and then refresh, while
 * clicking a case passes it to CaseOpeningManager.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InventoryManager : MonoBehaviour
{
    public GameObject InventoryCardPrefab, InventoryCasePrefab, Container;
    public CaseOpeningManager caseOpeningManager;

    public GameObject[] InventoryTabsButtons;

    /// <summary>
    /// Only FilterInventory changes this; ClearFilter leaves it as it is, so the next
    /// RefreshInventories applies the earlier filter again.
    /// </summary>
    InventoryItemType currentFilter = InventoryItemType.ALL;

    

    private static InventoryManager _instance;

    /// <summary>
    /// Lazy lookup: on first access it finds an InventoryManager in the scene and caches it, and it
    /// returns null if none exists.
    /// </summary>
    public static InventoryManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (InventoryManager) FindObjectOfType(typeof(InventoryManager));
            }
            return _instance;
        }
    }
    
    public void AddRandomCard()
    {

        Card card = new Card();

        card = new Card();
        card.type = CaseOpeningManager.RandomEnumValue<CardTypes>();
        card.carGroup = CaseOpeningManager.RandomEnumValue<CarGroups>();
        // The int overload of Random.Range excludes the maximum, so stage is 1 to 6.
        card.stage = Random.Range(1, 7);
        InventoryController.instance.AddCard(card);
        RefreshInventories();
    }

    public void AddRandomCase()
    {

        Case caseData = new Case();

        caseData.type = CaseOpeningManager.RandomEnumValue<CaseTypes>();
        caseData.optaining = CaseOpeningManager.RandomEnumValue<CaseObtainingTypes>();
        // Seconds since the Unix epoch in UTC, as a double.
        caseData.loadTime =
            (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        InventoryController.instance.AddCase(caseData);
        RefreshInventories();
    }

    public void ClearInventories()
    {
        InventoryController.instance.ClearAllInventories();
        RefreshInventories();
    }

    public void Display()
    {
        gameObject.SetActive(true);
        RefreshInventories();
        ClearFilter();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void CaseClicked(Case caseData)
    {
        // The case leaves the data list at once, but its button stays in Container until the next
        // RefreshInventories.
        InventoryController.instance.cases.Remove(caseData);
        caseOpeningManager.OpenCase(caseData);
    }

    public void RefreshInventories()
    {

        // Destroy is deferred to the end of the frame, so the old children are still under
        // Container when FilterInventory runs at the end of this method.
        ClearAllItems();
        if (InventoryController.instance.cases != null)
        {
            foreach (Case caseData in InventoryController.instance.cases)
            {
                GameObject newInventoryCaseObj = Instantiate(InventoryCasePrefab);

                newInventoryCaseObj.transform.SetParent(Container.transform);
                // SetParent keeps the world transform, so scale and local z are reset here to undo
                // the parent's scaling and depth.
                newInventoryCaseObj.transform.localScale = Vector3.one;
                newInventoryCaseObj.transform.localPosition = new Vector3(newInventoryCaseObj.transform.localPosition.x,
                    newInventoryCaseObj.transform.localPosition.y, 0.0f);
                GetChild.Image(newInventoryCaseObj).color = GameColors.caseBgColor;
                GetChild.Text(newInventoryCaseObj, "Name").text = caseData.type.ToString();
                GetChild.Text(newInventoryCaseObj, "Type").text = InventoryItemType.CASE.ToString();
                // The enum is cast to int to index caseIcons, so that array must follow the order
                // of CaseTypes.
                GetChild.Image(newInventoryCaseObj, "Icon").sprite =
                    InventoryController.instance.caseIcons[(int) caseData.type];
                GetChild.Image(newInventoryCaseObj, "Icon").SetNativeSize();

                // Must equal InventoryItemType.CASE.ToString(), because FilterInventory matches
                // rows by object name.
                newInventoryCaseObj.name = "CASE";
                // Each loop pass captures its own caseData, so each button opens its own case.
                newInventoryCaseObj.AddComponent<Button>().onClick.AddListener(() => { CaseClicked(caseData); });
            }
        }
        
        if (InventoryController.instance.cards != null)
        {
            foreach (Card card in InventoryController.instance.cards)
            {
                GameObject newInventoryCardObj = Instantiate(InventoryCardPrefab);

                newInventoryCardObj.transform.SetParent(Container.transform);
                newInventoryCardObj.transform.localScale = Vector3.one;
                newInventoryCardObj.transform.localPosition =
                    new Vector3(newInventoryCardObj.transform.localPosition.x,
                        newInventoryCardObj.transform.localPosition.y, 0.0f);
                // A DRAW tag matches none of the branches below, so those cards keep the prefab's
                // background colour.
                InventoryItemType tag = GetCardTag(card.type);
                if (tag == InventoryItemType.BLUEPRINT)
                {
                    GetChild.Image(newInventoryCardObj).color = GameColors.blueprintCardBgColor;
                }
                else if (tag == InventoryItemType.UPGRADE)
                {
                    GetChild.Image(newInventoryCardObj).color = GameColors.upgradeCardBgColor;
                }
                else if (tag == InventoryItemType.CUSTOMIZATION)
                {
                    GetChild.Image(newInventoryCardObj).color = GameColors.customizationCardBgColor;
                }

                GetChild.Text(newInventoryCardObj, "Name").text = card.type.ToString();
                GetChild.Text(newInventoryCardObj, "Type").text = tag.ToString();
                GetChild.Text(newInventoryCardObj, "Count", "value").text = "x" + card.count.ToString();
                GetChild.Image(newInventoryCardObj, "Icon").sprite =
                    InventoryController.instance.cardIcons[(int) card.type];
                GetChild.Image(newInventoryCardObj, "Icon").SetNativeSize();
                // The class icon is indexed by the carGroup enum value, so classIcons must follow
                // the CarGroups order.
                GetChild.Image(newInventoryCardObj, "Class").sprite =
                    AllCarsController.instance.classIcons[(int) card.carGroup];
                // The stage is passed as both arguments; for example, stage 4 on a prefab with six
                // stars shows the first four.
                SetCardStageStars(GetChild.Object(newInventoryCardObj, "Stars"), card.stage, card.stage);

                // The tag name becomes the object name so that the filter tabs can find this row.
                newInventoryCardObj.name = tag.ToString();
            }
        }

        FilterInventory((int)currentFilter);
    }

    /// <summary>
    /// Only children whose name equals the filter name stay visible; ALL shows every child.
    /// </summary>
    public void FilterInventory(int filterType)
    {
        // The int comes from a UI event and is cast to the enum; for example, the value of CASE
        // leaves only the rows named "CASE" active.
        currentFilter = (InventoryItemType) filterType;
        string filter = currentFilter.ToString();
        foreach (Transform child in Container.transform)
        {
            if (child.name == filter || currentFilter == InventoryItemType.ALL)
                child.gameObject.SetActive(true);
            else
                child.gameObject.SetActive(false);
        }

        EnableTabs(currentFilter);



    }

    public void ClearFilter()
    {

        foreach (Transform child in Container.transform)
        {
            child.gameObject.SetActive(true);
        }
        // Only the tabs and visibility change here; currentFilter keeps its previous value.
        EnableTabs(InventoryItemType.ALL);

    }

    public void ClearAllItems()
    {
        foreach (Transform child in Container.transform)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// All tabs are made interactable, then the tab at index (int)type is disabled.
    /// InventoryTabsButtons must therefore be ordered like InventoryItemType and be long enough for
    /// every value.
    /// </summary>
    public void EnableTabs(InventoryItemType type)
    {
        foreach (GameObject tab in InventoryTabsButtons)
        {

            tab.GetComponent<Button>().interactable = true;
        }

        InventoryTabsButtons[(int) (type)].GetComponent<Button>().interactable = false;
    }
    
    /// <summary>
    /// The first maxStage children are shown and the rest hidden. Zero hides all of them, and a
    /// value above childCount shows all of them.
    /// </summary>
    public void SetCardStageStars(GameObject stars, int currentStage, int maxStage)
    {

        for (int i = 0; i < stars.transform.childCount; i++)
        {
            if (i < maxStage)
                stars.transform.GetChild(i).gameObject.SetActive(true);
            else
                stars.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    
    public InventoryItemType GetCardTag(CardTypes type)
    {
        // Any card type missing from the switch falls back to UPGRADE.
        InventoryItemType tag = InventoryItemType.UPGRADE;
        switch (type)
        {
            case CardTypes.ENGINE:
            case CardTypes.ECU:
            case CardTypes.GEARBOX:
            case CardTypes.TIRE:
            case CardTypes.CHIP:
            case CardTypes.NITRO:
                tag = InventoryItemType.UPGRADE;
                break;
            case CardTypes.PAINT:
            case CardTypes.DECAL:
            case CardTypes.RIM:
            case CardTypes.WINDOW:
            case CardTypes.NEON:
            case CardTypes.CALIPER:
                tag = InventoryItemType.CUSTOMIZATION;
                break;
            case CardTypes.DRAW: tag = InventoryItemType.DRAW;
                break;
            case CardTypes.BLUEPRINT: tag = InventoryItemType.BLUEPRINT;
                break;
        }

        return tag;
    }
}
