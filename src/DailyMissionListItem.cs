/*
 * Shows one DailyMission in a list row. SetMission copies the mission and fills the texts,
 * completion mark, progress bar and prize icon. Each setter changes one field of that stored copy
 * and, except SetPrizeType, the matching widget too. GetMission returns a copy, so changing the
 * result leaves the row unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionListItem : MonoBehaviour
{
    public Image                    progressFull                ;
    public Image                    missionCompleted            ;
    public Text                     title                       ;
    public Text                     desc                        ;

    public Image                    prizeCase                   ;
    public Image                    prizeGold                   ;
    public Image                    prizeMoney                  ;
    public Text                     prizeValue                  ;
    public Button                   buttonCollect               ;

    private DailyMission            _dailyMission               ;


    public void SetMission(DailyMission dailyMission)
    {
        _dailyMission               =  dailyMission;

        title.text                  =   dailyMission.title                      ;
        desc.text                   =   dailyMission.decription                 ;
        prizeValue.text             =   dailyMission.prizeValue.ToString()      ;
        missionCompleted.gameObject.SetActive(dailyMission.completed)           ;
        // The percent maps to a fill fraction: 45 gives 0.45.
        progressFull.fillAmount     =   dailyMission.progressPercent / 100f     ;


        // All prize icons are hidden first so at most one shows. A prize type other than the three
        // below leaves none visible.
        prizeCase.gameObject.SetActive(false)                                   ;
        prizeGold.gameObject.SetActive(false)                                   ;
        prizeMoney.gameObject.SetActive(false)                                  ;

        if (dailyMission.prizeType == PrizeType.CASE)
        {
            prizeCase.gameObject.SetActive(true)                                ;
        }
        else if (dailyMission.prizeType == PrizeType.GOLD)
        {
            prizeGold.gameObject.SetActive(true)                                ;
        }
        else if (dailyMission.prizeType == PrizeType.COIN)
        {
            prizeMoney.gameObject.SetActive(true)                               ;
        }
               
    }

    public DailyMission GetMission()
    {
        return _dailyMission;
    }

    public void SetTitle(string Title)
    {
        _dailyMission.title = Title;
        title.text = Title;
    }

    public void SetDescription(string Description)
    {
        _dailyMission.decription = Description;
        desc.text = Description;
    }

    /// <summary>
    /// Only the stored value changes; the icon chosen by SetMission stays.
    /// </summary>
    public void SetPrizeType(PrizeType PrizeType)
    {
        _dailyMission.prizeType = PrizeType;
    }

    public void SetPrizeValue(int Prize)
    {
        _dailyMission.prizeValue = Prize;
        prizeValue.text = Prize.ToString();
    }

    public void SetProgressPercent(int ProgressPercent)
    {
        _dailyMission.progressPercent = ProgressPercent;
        progressFull.fillAmount = ProgressPercent / 100f;

    }

    public void SetIsCompleted(bool Completed)
    {
        _dailyMission.completed = Completed;
        missionCompleted.gameObject.SetActive(Completed);
    }

   
}
