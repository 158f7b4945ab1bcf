/// <summary>
/// Pairs a revenue category with an integer amount and has no behavior.
/// </summary>
public class GameRevenueData
{
    public GameRevenueType type;
    public int value;
}
