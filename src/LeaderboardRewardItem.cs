/// <summary>
/// Holds a name and its reward text, both set by the constructor and left public.
/// </summary>
public class LeaderboardRewardItem
{
    public string Name;
    public string Reward;

    public LeaderboardRewardItem(string name, string reward)
    {
        Name = name;
        Reward = reward;
    }
}
