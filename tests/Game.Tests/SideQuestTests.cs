/*
 * Drives one side quest at a time from an NPC's panel through acceptance, kill and item counting,
 * the reward payout, a save round trip and the wait before the quest can be taken again. The
 * level-load hook gives the UI's three button objects a Button component, which the later
 * interactable checks read. The single test walks two quests over shared state, so gold and chat
 * lines build up: the first payout brings gold to 250 and the second to 400.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SideQuestTests : GameTest
{
    [Fact]
    public void AcceptedQuestsCountKillsAndItemsPayOnceAndRepeatAfterTheirCooldown()
    {
        // Assigned inside the load hook, so it holds the scene's UI only once World.Load has built
        // the level.
        SideQuestManagerUi ui = null;
        GameManager gm = World.Load("level1", () =>
        {
            ui = GameObject.Find("SideQuestManagerUi").GetComponent<SideQuestManagerUi>();
            ui.npcSideQuestButtonPrefabGo.AddComponent<Button>();
            ui.acceptQuestButtonGo.AddComponent<Button>();
            ui.collectRewardButtonGo.AddComponent<Button>();
        });
        var enemy = new GameObject("Enemy");
        // Kept inactive so the skeleton's own behaviour never runs; it only serves as the argument
        // to EnemyKilled, and its race is switched between calls.
        enemy.SetActive(false);
        Skeleton killed = enemy.AddComponent<Skeleton>();
        gm.openedNpc = gm.npcGuardAtLevel1;
        ui.OpenNpcSideQuestsPanel();
        SideQuestButtonUi[] buttons = ui.questButtonsContainerTransform.Cast<Transform>().Select(t => t.GetComponent<SideQuestButtonUi>()).ToArray();
        // The panel lists quests in this order; buttons[4], quest 8, is shown as locked by the
        // hero's level.
        Assert.Equal(new[] { 1, 2, 4, 10, 8, 11 }, buttons.Select(b => b.sideQuest.id));
        Assert.Equal("Requires level 3", buttons[4].buttonText.text);
        Button accept = ui.acceptQuestButtonGo.GetComponent<Button>();

        SideQuest quest = buttons[3].sideQuest;
        buttons[3].Select();
        Assert.True(accept.interactable);
        ui.AcceptQuest();
        Assert.True(quest.isStarted && ui.inProgressGo.activeSelf);
        // Five kills of each of three races complete the accepted quest at buttons[3]; the
        // unaccepted quest at buttons[0] must count nothing.
        foreach (BaseEnemy.RaceType race in new[] { BaseEnemy.RaceType.SKELTON, BaseEnemy.RaceType.OGRE, BaseEnemy.RaceType.SPIDER })
        {
            killed.raceType = race;
            for (int i = 0; i < 5; i++)
            {
                gm.sideQuestManager.EnemyKilled(killed);
            }
        }
        Assert.Equal(0, buttons[0].sideQuest.goals[0].amountKilled);
        // Reached counts chat lines, so 1 means the goals were announced exactly once however many
        // extra kills came after.
        Assert.Equal(1, Reached(gm));
        ui.NpcSideQuestsCollectReward();
        Assert.Equal(250, gm.inventoryManager.inventory.goldAmount);
        Assert.False(quest.isStarted);
        // Collecting clears isStarted and resets the kill counters, so the quest starts from zero
        // when taken again; until its wait is over, accept is off and the next-accept time is
        // shown.
        Assert.Equal(0, quest.goals[2].amountKilled);
        Assert.False(accept.interactable);
        Assert.True(ui.nextAcceptDateTimeText.gameObject.activeSelf);
        DateTime completed = quest.lastCompletedDateTime;
        SaveManager.Save(gm);
        // Clearing the timestamp before LoadQuestDataFromSave proves the value comes back from the
        // save rather than surviving in memory.
        quest.lastCompletedDateTime = DateTime.MinValue;
        gm.sideQuestManager.LoadQuestDataFromSave(SaveManager.GetCurrentSaveFile().sideQuests);
        Assert.Equal(completed, quest.lastCompletedDateTime);
        // Completion is backdated two minutes, then just over a second runs so the panel's refresh
        // re-reads it and turns accept back on.
        quest.lastCompletedDateTime = DateTime.Now.AddMinutes(-2);
        Engine.Run(1.1f);
        Assert.True(accept.interactable);

        quest = buttons[1].sideQuest;
        buttons[1].Select();
        ui.AcceptQuest();
        // Collecting before any goal is met pays nothing: gold stays at 250.
        ui.NpcSideQuestsCollectReward();
        Assert.Equal(250, gm.inventoryManager.inventory.goldAmount);
        // The two items meet the second quest's goals; the chat now holds two announcements
        // because the first one is still there.
        gm.inventoryManager.AddItemById(10000);
        gm.inventoryManager.AddItemById(10001);
        Assert.Equal(2, Reached(gm));
        Engine.Run(1.1f);
        Assert.True(ui.collectRewardButtonGo.activeSelf);
        ui.NpcSideQuestsCollectReward();
        Assert.Equal(400, gm.inventoryManager.inventory.goldAmount);
        // The payout takes the 10000 item out of the inventory and adds one 20000 item, while gold
        // goes from 250 to 400.
        Assert.Equal((0, 1), (gm.inventoryManager.inventory.GetItemCount(10000), gm.inventoryManager.inventory.GetItemCount(20000)));
        Assert.True(quest.isCompleted && ui.completedTextGo.activeSelf);
    }

    private static int Reached(GameManager gm)
    {
        // Counts chat rows that begin with the goals-reached phrase; the chat is never cleared in
        // a test, so the count is cumulative.
        return gm.chatWindowText.text.Split('\n').Count(row => row.StartsWith("Quest goals reached"));
    }
}
