/*
 * Reward chest item that adds a label for the reward's description text.
 */
using UnityEngine;

public class UIRewardChestItemPlus : UIRewardChestItem
{
    public UILabel RewardDesc;
}
