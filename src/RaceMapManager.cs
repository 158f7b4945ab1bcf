/*
 * Shows and hides the race map hub and forwards its buttons to MenuController. ShowPromotion runs
 * on Display, and also whenever SyncedData.settingsReady fires while this object is enabled.
 */
using UnityEngine;

public class RaceMapManager : MonoBehaviour
{

    public RaceMenuManager RaceMenu;

   

   
    

    public void Display()
    {
        gameObject.SetActive(true);
        ShowPromotion();
    }

    void OnEnable()
    {
        // The handler is added on enable and removed on disable, so a hidden hub never shows a
        // promotion when settings arrive.
        SyncedData.settingsReady += ShowPromotion;
    }

    void OnDisable()
    {
        SyncedData.settingsReady -= ShowPromotion;
    }

    /// <summary>
    /// Once the remote settings are in, the hub shows the promotion that has not been closed yet.
    /// </summary>
    void ShowPromotion()
    {
        if (ApplicationController.instance.syncedData.promotions != null && PromotionController.hasPromotion)
        {
            PromotionController.display();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void GangsButtonClicked()
    {

        // Opens the gangs screen, consuming energy and using the Cases store type.
        MenuController.instance.DisplayScreen(MenuState.GANGS, consumeEnergy: true, storeType: StoreTypes.Cases);
        
    }

    public void SeriesButtonClicked()
    {

    }
    public void ShowRoomButtonClicked()
    {

        MenuController.instance.ShowroomButtonClicked();

    }
    public void GarageButtonClicked()
    {

        MenuController.instance.GarageButtonClicked();

    }
}
