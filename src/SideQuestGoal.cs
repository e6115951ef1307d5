/*
 * Defines one goal of a side quest: either collect a number of items or kill a number of enemies
 * of one race. The progress text and the reached check both take the owning quest, because a
 * completed quest counts every goal as reached. Item goals read the live inventory count each
 * time, while kill goals use the amountKilled counter that the manager increments.
 */
using System;
using UnityEngine;

[Serializable]
public class SideQuestGoal
{
    public SideQuestGoalType sideQuestGoalType;
    [NonSerialized] public int itemIdToCollect;
    [NonSerialized] public int itemAmountToCollect;
    [NonSerialized] public int itemAmountCollected = 0;
    [NonSerialized] public BaseEnemy.RaceType enemyRaceToKill;
    [NonSerialized] public int amountToKill;
    /// <summary>
    /// The only progress value kept in saves. The manager restores it by goal index.
    /// </summary>
    public int amountKilled = 0;
    [NonSerialized] public bool isDeleted = false;

    [Serializable]
    public enum SideQuestGoalType
    {
        COLLECT_ITEM,
        KILL_MONSTER
    }

    public string GetGoalText(SideQuest _sideQuest)
    {
        if (sideQuestGoalType == SideQuestGoalType.COLLECT_ITEM)
        {
            // The translated format gets the amount as {0} and the item's name as {1}.
            string text = string.Format( I2.Loc.LocalizationManager.GetTranslation("Dynamic/Collect x items"), itemAmountToCollect, GameManager.instance.itemManager.GetItemById(itemIdToCollect).name);
            if (_sideQuest.isStarted == true)
            {
                // The count is read from the inventory each time, so dropping or using items can
                // turn the goal back to unmet until the quest is completed.
                if (GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) >= itemAmountToCollect || _sideQuest.isCompleted)
                {
                    text = text + "(" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/completed") + ")";
                }
                else
                {
                    // Example: 4 items held of 10 needed appends (4 / 10), with no space before
                    // it.
                    text = text + "(" + GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) + " / " + itemAmountToCollect + ")";
                }
            }
            return text;
        }
        else if (sideQuestGoalType == SideQuestGoalType.KILL_MONSTER)
        {
            string text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Kill x enemies"), amountToKill, BaseEnemy.GetRaceTypeText(enemyRaceToKill));
            if(_sideQuest.isStarted == true)
            {
                // Example: amountKilled 3 of amountToKill 7 appends (3 / 7). Once the quest is
                // completed it shows the completed word whatever the counter says.
                if (amountKilled >= amountToKill || _sideQuest.isCompleted)
                {
                    text = text + "(" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/completed") + ")";
                }
                else
                {
                    text = text + "(" + amountKilled + " / " + amountToKill + ")";
                }
            }
            return text;
        }
        // Returned for a goal type that neither branch handles.
        return "n/a";
    }

    public bool IsGoalReached(SideQuest _sideQuest)
    {
        // A completed quest makes every goal count as reached, so later inventory changes no
        // longer matter.
        if(_sideQuest.isCompleted)
        {
            return true;
        }
        if (sideQuestGoalType == SideQuestGoalType.COLLECT_ITEM)
        {
            if (GameManager.instance.inventoryManager.GetInventory().GetItemCount(itemIdToCollect) >= itemAmountToCollect)
            {
                return true;
            }
            return false;
        }
        else if (sideQuestGoalType == SideQuestGoalType.KILL_MONSTER)
        {
            if (amountKilled >= amountToKill)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
