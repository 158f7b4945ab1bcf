/*
 * Opens a reward case. OpenCase rolls random prize cards, adds them to the inventory and refreshes
 * it, then fades the case box in and out before ShowCards builds one face-down card object per
 * prize. A card flips when clicked or through OpenAllCards. After each flip the container is
 * scanned, and once no card button is interactable, Close and OpenNew replace OpenAll.
 * activeCaseData must be set before SetCasePrizes runs, because SetCasePrizes reads that field.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CaseOpeningManager : MonoBehaviour
{
    public GameObject Case;
    public GameObject CaseInbox;
    public GameObject CardsContainer;
    public GameObject CardPrefab;
    public GameObject Close;
    public GameObject OpenNew;
    public GameObject OpenAll;

    private Case activeCaseData;
    private Card [] prizeCards;

    /// <summary>
    /// Runs on every activation, including the one done by OpenCase, so each opening starts with
    /// the case shown and only OpenAll visible.
    /// </summary>
    public void OnEnable()
    {
        CaseInbox.SetActive(false);
        Case.SetActive(true);
        Close.SetActive(false);
        OpenNew.SetActive(false);
        OpenAll.SetActive(true);
    }

    public void OpenCase(Case caseData)
    {
        gameObject.SetActive(true);

        string caseType = string.Empty;

        Image caseBox = GetChild.Image(Case, "box");

        // Alpha starts at 0 so the first animation pass can fade the box in from invisible.
        caseBox.color = new Color(caseBox.color.r, caseBox.color.g, caseBox.color.b, 0f);

        // caseIcons is indexed by the enum's integer value, so its order must match CaseTypes.
        caseBox.sprite = InventoryController.instance.caseIcons[(int)caseData.type];
        // A type not listed here leaves the title as the empty string.
        switch (caseData.type)
        {
            case CaseTypes.BRONZE:
                {
                    caseType = "BRONZ";
                }
                break;
            case CaseTypes.SILVER:
                {
                    caseType = "GÜMÜŞ";
                }
                break;
            case CaseTypes.GOLD:
                {
                    caseType = "ALTIN";
                }
                break;
            case CaseTypes.EXTREME:
                {
                    caseType = "EXTREME";
                }
                break;
        }

        // SetCasePrizes reads this field, not its own parameter, so this assignment must come
        // first.
        activeCaseData = caseData;
        GetChild.Text(Case, "title").text = caseType;

        SetCasePrizes(caseData);
 
        // Prizes go into the inventory before any animation starts, so they are added whether or
        // not the reveal is watched.
        for (int i = 0; i < prizeCards.Length; i++)
        {
            InventoryController.instance.AddCard(prizeCards[i]);
        }

        InventoryManager.instance.RefreshInventories();

        StartCoroutine(CaseOpenAnimation(caseBox, 0, 1, prizeCards));
    }


    private void SetCasePrizes(Case caseData)
    {
        // A count of 0 gives an empty array, and ShowCards then creates no cards.
        int caseCardCount = InventoryController.cardCountForCase[(int)activeCaseData.type];
        
        prizeCards = new Card[caseCardCount];

        for (int i = 0; i < caseCardCount; i++)
        {
            // Integer Random.Range excludes its upper bound, so stage is 1 to 6.
            prizeCards[i] = new Card()
            {
                type = RandomEnumValue<CardTypes>(),
                carGroup = RandomEnumValue<CarGroups>(),
                stage = Random.Range(1, 7)                
            };
        }

    }

    public static T RandomEnumValue<T>()
    {
        var values = System.Enum.GetValues(typeof(T));
        // The max argument is exclusive, so every index from 0 to Length-1 can be picked. For
        // example, a four-value enum yields index 0 to 3.
        return (T)values.GetValue(Random.Range(0, values.Length));
    }


    /// <summary>
    /// The first call (0→1) fades in over one second, then restarts itself with 1→0 to fade out.
    /// Only that second pass reaches ShowCards. The loop exits before t reaches 1, so the last
    /// alpha set may fall slightly short of endAlpha.
    /// </summary>
    IEnumerator CaseOpenAnimation(Image caseBox, int startAlpha, int endAlpha, Card[] cards)
    {
        float duration = 1f;

        float startTime = Time.time;
        float endTime = startTime + duration;
        while (Time.time < endTime)
        {
            float alpha = Mathf.Lerp(startAlpha, endAlpha, (Time.time - startTime) / duration);
            caseBox.color = new Color(caseBox.color.r, caseBox.color.g, caseBox.color.b, alpha);
            yield return new WaitForEndOfFrame();
        }

        if (startAlpha == 0)
        {
            StartCoroutine(CaseOpenAnimation(caseBox, 1, 0, cards));
        }
        else
        {
            ShowCards(cards);
        }
    }

    private void ShowCards(Card[] cards)
    {
        CaseInbox.SetActive(true);
        Case.SetActive(false);

        // clear previous cards
        foreach (Transform t in CardsContainer.transform)
        {
            // Destroy takes effect at the end of the frame, so destroying children while
            // enumerating the transform does not disturb this loop.
            Destroy(t.gameObject);
        }

        foreach (var card in cards)
        {
            GameObject cardObject = Instantiate(CardPrefab);

            cardObject.transform.SetParent(CardsContainer.transform);

            // The prefab is parented after instantiation, so its scale and z are reset here to fit
            // the container.
            cardObject.transform.localScale = Vector3.one;
            cardObject.transform.localPosition = new Vector3(cardObject.transform.localPosition.x, cardObject.transform.localPosition.y, 0f);

            // A tag not handled below keeps the prefab's own background color.
            InventoryItemType cardTag = InventoryManager.instance.GetCardTag(card.type);

            switch (cardTag)
            {
                case InventoryItemType.BLUEPRINT:
                    {
                        GetChild.Image(cardObject).color = GameColors.blueprintCardBgColor;
                    }
                    break;
                case InventoryItemType.UPGRADE:
                    {
                        GetChild.Image(cardObject).color = GameColors.upgradeCardBgColor;
                    }
                    break;
                case InventoryItemType.CUSTOMIZATION:
                    {
                        GetChild.Image(cardObject).color = GameColors.customizationCardBgColor;
                    }
                    break;
            }

            GetChild.Text(cardObject, "Name").text = card.type.ToString();

            GetChild.Text(cardObject, "Type").text = cardTag.ToString();

            GetChild.Image(cardObject, "Icon").sprite = InventoryController.instance.cardIcons[(int)card.type];

            GetChild.Image(cardObject, "Icon").SetNativeSize();

            GetChild.Image(cardObject, "Class").sprite = AllCarsController.instance.classIcons[(int)card.carGroup];

            // Back starts visible and is hidden by CardTurnAnimation at the edge-on midpoint of
            // the flip.
            GetChild.Object(cardObject, "Back").SetActive(true);

            InventoryManager.instance.SetCardStageStars(GetChild.Object(cardObject, "Stars"), card.stage, card.stage);


            cardObject.name = cardTag.ToString();

            cardObject.GetComponent<Button>().onClick.AddListener(() => {
                StartCardTurnAnimation(cardObject);
            }
            );

        }
    }

    public void StartCardTurnAnimation(GameObject card)
    {
        // A non-interactable button marks the card as opened. CardTurnAnimation and OpenAllCards
        // both rely on this flag, and clearing it stops a second click from restarting the flip.
        card.GetComponent<Button>().interactable = false;

        StartCoroutine(CardTurnAnimation(card));
    }

    /// <summary>
    /// Rotates 0→90° about Y over 0.2 s, hides Back, then rotates 90→0°. The end rotations are set
    /// explicitly because the loops stop before t reaches 1.
    /// </summary>
    IEnumerator CardTurnAnimation(GameObject card)
    {
        Quaternion startRotation = Quaternion.Euler(0f, 0f, 0f);
        Quaternion endRotation = Quaternion.Euler(0f, 90f, 0f);

        RectTransform cardRT = card.GetComponent<RectTransform>();

        float start = Time.time;
        float duration = 0.2f;
        float end = start + duration;

        while (Time.time < end)
        {
            cardRT.localRotation = Quaternion.Lerp(startRotation, endRotation, (Time.time - start) / duration );
            yield return new WaitForEndOfFrame();
        }

        cardRT.localRotation = endRotation;

        startRotation = Quaternion.Euler(0f, 90f, 0f);
        endRotation = Quaternion.Euler(0f, 0f, 0f);

        start = Time.time;
        end = start + duration;

        GetChild.Object(card, "Back").SetActive(false);

        while (Time.time < end)
        {
            cardRT.localRotation = Quaternion.Lerp(startRotation, endRotation, (Time.time - start) / duration );
            yield return new WaitForEndOfFrame();
        }

        cardRT.localRotation = endRotation;

        bool isAllOpened = true;
        // interactable is cleared when a flip starts, so this check can pass while other flips are
        // still running. For example, after OpenAllCards the first flip to finish shows the
        // buttons.
        foreach (Transform c in CardsContainer.transform)
        {
            if (c.GetComponent<Button>().interactable)
            {
                isAllOpened = false;
            }
        }

        if (isAllOpened)
        {
            Close.SetActive(true);
            OpenNew.SetActive(true);
            OpenAll.SetActive(false);
        }
    }

    /// <summary>
    /// Only still-closed cards are flipped, so cards that are already turned are not animated
    /// again.
    /// </summary>
    public void OpenAllCards()
    {
        foreach (Transform c in CardsContainer.transform)
        {
            if (c.GetComponent<Button>().interactable)
            {
                StartCardTurnAnimation(c.gameObject);
            }
        }
    }

    public void CloseButtonOnClick()
    {
        // Deactivating is enough, since OnEnable restores the starting button states on the next
        // open.
        gameObject.SetActive(false);
    }
}
