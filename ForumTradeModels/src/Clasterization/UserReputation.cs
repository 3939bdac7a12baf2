namespace ForumTrade.Models.Clasterization
{
    /// <summary>
    /// Holds no data yet; UserCache.Reputation refers to it.
    /// </summary>
    public class UserReputation
    {
    }
}
