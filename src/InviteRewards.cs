using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A set of rewards handed out together, kept as an asset.
/// </summary>
public class InviteRewards : ScriptableObject
{
    public List<RewardItem> Rewards = new List<RewardItem>();
}
