/*
 * Value type holding one daily mission's id, texts, progress percent, completion flag and prize;
 * as a struct it is copied on assignment and return.
 */
using UnityEngine;

public struct DailyMission 
{
    public string id;
    public string title;
    public string decription;
    public int progressPercent;
    public bool completed;
    public PrizeType prizeType;
    public int prizeValue;

    public DailyMission(string Id,string Title, string Decription, int ProgressPercent, bool Completed, PrizeType PrizeType,int PrizeValue)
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
