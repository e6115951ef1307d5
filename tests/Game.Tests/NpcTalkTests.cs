/*
 * Talks to the blacksmith through a click and to the level 3 guard through the talk panel, then
 * checks the text rows, the buttons, and what each conversation hands out. The load callback adds
 * the clickable blacksmith and an object with an animator under his hammer name. It also greys the
 * first artifact icon, so the test can see the icon restored when that artifact is given.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NpcTalkTests : GameTest
{
    [Fact]
    public void TalkingToTheBlacksmithRunsHisRowsAndGivesTheFirstArtifact()
    {
        GameObject blacksmith = null;
        GameManager gm = World.Load("level1", () =>
        {
            blacksmith = new GameObject("Blacksmith", typeof(NpcClick));
            blacksmith.transform.position = new Vector3(0f, 0f, 6f);
            new GameObject("BlacksmithWithHammer", typeof(Animator));
            GameObject.Find("ArtifactId1").GetComponent<Image>().color = Color.gray;
        });
        GameObject next = GameObject.Find("NpcTalkPanelNextButton");
        GameObject trade = GameObject.Find("NpcTalkPanelTradeButton");
        Text text = GameObject.Find("NPCTalkText").GetComponent<Text>();

        // The click opens the panel on row 1, with the next, trade and side-quest buttons showing.
        Engine.SendMessage(blacksmith, "OnMouseDown");
        Assert.True(GameObject.Find("NPCTalkPanel").activeSelf);
        Assert.Equal("NpcTalk/Blacksmith/Line1", text.text);
        Assert.True(next.activeSelf && trade.activeSelf && GameObject.Find("NpcTalkPanelSideQuestsButton").activeSelf);

        // Rows 2 to 6 are advanced one at a time, half a second apart. After row 6 the next button
        // hides, and the test expects diary entries 6 and 2, artifact 1 and one counted talk.
        for (int row = 2; row <= 6; row++)
        {
            gm.NpcTalkPanelNextRow();
            Engine.Run(0.5f);
            Assert.Equal("NpcTalk/Blacksmith/Line" + row, text.text);
        }
        Assert.False(next.activeSelf);
        Assert.Equal(new[] { 6, 2 }, gm.foundDiaryEntries);
        Assert.Equal(new[] { 1 }, gm.artifactManager.foundArtifacts);
        Assert.Equal(new Color(1f, 1f, 1f, 1f), GameObject.Find("ArtifactId1").GetComponent<Image>().color);
        Assert.Equal(1, gm.npcBlacksmith.npcData.talkCount);

        // The guard is set to row 3 and the inventory gets one item per slot, so opening the panel
        // cannot hand out the guard's item: the row stays at 3 and trade stays hidden.
        gm.npcGuardAtLevel3.npcData.currentTalkRow = 3;
        gm.openedNpc = gm.npcGuardAtLevel3;
        for (int i = 0; i < gm.inventoryManager.GetNumberOfSlots(); i++)
        {
            gm.inventoryManager.inventory.itemsDictionary.Add(i, gm.itemManager.GetItemById(8000));
        }
        gm.OpenNpcTalkPanel();
        Assert.Equal(3, gm.npcGuardAtLevel3.npcData.currentTalkRow);
        Assert.False(trade.activeSelf);
        // Freeing slot 0 lets the same call move to row 4 and put one item 9001 in the inventory.
        gm.inventoryManager.inventory.itemsDictionary.Remove(0);
        gm.OpenNpcTalkPanel();
        Assert.Equal(4, gm.npcGuardAtLevel3.npcData.currentTalkRow);
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(9001));
    }
}
