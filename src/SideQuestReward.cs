/*
 * Describes one side quest reward. rewardType selects which of itemId, gold or artifactId the
 * manager's definitions fill in.
 */
using System;
using UnityEngine;

[Serializable]
public class SideQuestReward
{
    public RewardType rewardType;
    public int itemId;
    public int gold;
    public int artifactId;

    public enum RewardType
    {
        ITEM,
        GOLD,
        ARTIFACT,
        XP,
    }
}
