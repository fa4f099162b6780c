/// <summary>
/// Reward event kinds with lowercase member names and implicit ordinals 0 to 3.
/// </summary>
public enum EventTypeReward
{
    location, daily, sticker, market
}
