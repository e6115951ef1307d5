/*
 * Holds one NPC's dialogue state: numbered talk rows, optional actions tied to rows, side quests
 * and a serializable progress struct. Callers count a conversation with TalkBegins, read lines one
 * at a time through GetCurrentTalkRow, and use HasNextRow to check whether the cursor still points
 * at an existing row.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseNpc
{
    protected GameManager gameManager;
    public enum Npc
    {
        BLACKSMITH = 0,
        GUARD_AT_LEVEL_3 = 1,
        GUARD_AT_LEVEL_1 = 2,
        GUARD_AT_LEVEL_9 = 3,
        LUCKY_CHEST_VENDOR = 4
    }

    /// <summary>
    /// Serializable so that dialogue progress can be saved and restored apart from the rest of the
    /// NPC.
    /// </summary>
    [System.Serializable]
    public struct NpcData
    {
        public int currentTalkRow;
        public int talkCount;
    }
    private bool lastTalkActionSuccess;
    public NpcData npcData;
    public bool canTrade;

    public string fancyName = "npc";
    public string levelLocation = "";
    public List<SideQuest> sideQuests = new List<SideQuest>();

    public Dictionary<int, string> talkRows = new Dictionary<int, string>();
    public Dictionary<int, TalkAction> talkActions = new Dictionary<int, TalkAction>();

    public BaseNpc(GameManager gameManager)
    {
        this.gameManager = gameManager;

        // Talk rows are numbered from 1, so a fresh NPC starts on the first row.
        npcData.currentTalkRow = 1;
        npcData.talkCount = 0;
    }

    public bool HaveSideQuests()
    {
        if(sideQuests.Count == 0)
        {
            return false;
        }
        return true;
    }

    public void TalkBegins()
    {
        npcData.talkCount++;
    }

    /// <summary>
    /// Returns the current row's text and moves the cursor forward only when the row has no action
    /// or its action's Perform returns true. With rows 1 to 3 and the cursor at 4, the cursor steps
    /// back to 3 and returns row 3 again. An empty talkRows makes the lookup throw
    /// KeyNotFoundException.
    /// </summary>
    public string GetCurrentTalkRow()
    {
        if (npcData.currentTalkRow == 0)
        {
            npcData.currentTalkRow = 1;
        }
        if (!talkRows.ContainsKey(npcData.currentTalkRow))
        {
            npcData.currentTalkRow--;
        }
        string output = talkRows[npcData.currentTalkRow];

        // run talking action
        if (!talkActions.ContainsKey(npcData.currentTalkRow)
            || talkActions[npcData.currentTalkRow].Perform())
        {
            lastTalkActionSuccess = true;
        }
        else
        {
            lastTalkActionSuccess = false;
        }
        if (lastTalkActionSuccess)
        {
            // A failed action leaves the cursor in place, so the same row and action come back on
            // the next call.
            npcData.currentTalkRow++;
        }
        return output;
    }

    public bool HasNextRow()
    {
        if(talkRows.ContainsKey(npcData.currentTalkRow))
        {
            return true;
        }
        return false;
    }
}
