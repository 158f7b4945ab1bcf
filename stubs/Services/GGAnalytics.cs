// Stand-in for the game's analytics service: each event is printed as a line "analytics: NAME args…".
using UnityEngine.StandIn;

public class GGAnalytics
{
    public static readonly GGAnalytics instance = new GGAnalytics();

    static void Print(string name, params object[] args) { Engine.Log("analytics: " + name + " " + string.Join(" ", args)); }

    public void SendUIEvent(string action, string area) { Print("SendUIEvent", action, area); }

    public void SendEconSpendEvent(string itemId, string itemType, int amount) { Print("SendEconSpendEvent", itemId, itemType, amount); }

    public void SendStartGameEvent(string raceName, string carId) { Print("SendStartGameEvent", raceName, carId); }

    public void SendEndGameEvent(string raceMode, int position, string raceName, int totalCoins, float time, float gasDuration, float nitroDuration)
    {
        Print("SendEndGameEvent", raceMode, position, raceName, totalCoins, time, gasDuration, nitroDuration);
    }

    public void SendTutorialEvents(string stepName, int stepIndex) { Print("SendTutorialEvents", stepName, stepIndex); }
}
