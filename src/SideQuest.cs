/*
 * Holds one side quest's definition and progress. Fields marked NonSerialized are filled by the
 * manager's constructor, and the other fields hold the player's progress. Goal checks are passed
 * to each SideQuestGoal, availability compares requiredLevel with both players' levels, and
 * display text comes from localization keys built from the id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SideQuest
{
    public int id;
    [NonSerialized] public string name;
    [NonSerialized] public string description;
    [NonSerialized] public bool isRepeatable = false;
    public bool isStarted = false;
    public bool isCompleted = false;
    public bool isGoalsReachedMessageShowed = false;
    public string giverNpcName = "";
    public string giverNpcLocation = "";
    [NonSerialized] public int requiredLevel = 1;
    /// <summary>
    /// MinValue means the quest was never completed.
    /// </summary>
    public DateTime lastCompletedDateTime = DateTime.MinValue;
    [NonSerialized] public float minutesBetweenRepeat = 1;
    [NonSerialized] public bool isSelectable = true;
    [NonSerialized] public List<SideQuestReward> rewards = new List<SideQuestReward>();
    public List<SideQuestGoal> goals = new List<SideQuestGoal>();

    public string GetNextAcceptableTime()
    {
        // Example: last completed at 10:00:00, minutesBetweenRepeat 1, now 10:00:20 local, gives
        // 00:00:40 remaining. The current time comes from TimeCheatPrevention as UTC and is turned
        // into local time before the subtraction.
        TimeSpan remainingTime = lastCompletedDateTime.AddMinutes(minutesBetweenRepeat) - TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
        // Only the Hours, Minutes and Seconds components are shown, so whole days in the span do
        // not appear.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
    }

    public bool isGoalsReached()
    {
        bool isGoalsReached = true;
        // Checks every goal without stopping early. An empty goals list yields true.
        foreach (var goal in goals)
        {
            if(!goal.IsGoalReached(this))
            {
                isGoalsReached = false;
            }
        }
        return isGoalsReached;
    }

    public bool IsSelectable()
    {
        // The level requirement is met when either the left or the right player is at or above
        // requiredLevel. The isSelectable flag then decides the result.
        if(requiredLevel <= GameManager.instance.leftPlayerManager.stat.level || requiredLevel <= GameManager.instance.rightPlayerManager.stat.level)
        {
            if (isSelectable)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }

    public bool IsLevelRequirementMet()
    {
        if(requiredLevel <= GameManager.instance.leftPlayerManager.stat.level || requiredLevel <= GameManager.instance.rightPlayerManager.stat.level)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public string GetLocalizedName()
    {
        // Keys have the form SideQuest/<id>Name, for example SideQuest/3Name. The name and
        // description fields are not used by these getters.
        string returnString = I2.Loc.LocalizationManager.GetTranslation("SideQuest/"+id+"Name");
        if (isRepeatable)
        {
            returnString = returnString + " (" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Repeatable") + ")";
        }
        return returnString;
    }

    public string GetLocalizedDescription()
    {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "Desc"); ;
    }

    public string GetLocalizedGiverName()
    {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "GiverName");
    }

    public string GetLocalizedGiverLocation()
    {
        return I2.Loc.LocalizationManager.GetTranslation("SideQuest/" + id + "GiverLocation");
    }
}
