/*
 * An asset that maps sticker types to reward lists. GetReward returns the list of the first entry
 * whose type matches, or null when none does.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StickerRewards", menuName = "Tormenex/StickerRewards", order = 1)]
public class StickersRewards : ScriptableObject
{

    public StickerReward[] Stickers;

    public List<RewardItem> GetReward(StickerType type)
    {
        foreach (var stickerReward in Stickers)
        {
            if (stickerReward.type == type)
            {
                return stickerReward.Reward;
            }
        }
        return null;
    }
}
