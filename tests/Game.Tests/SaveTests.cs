/*
 * Saves a loaded game after changing gold, xp, talk progress, the left hero's weapon, one added
 * item and gems. It then wipes those values, loads, and checks that each one comes back. The save
 * must also leave a first backup file, and it must stop counting as valid once a single space is
 * added to the main file. Two engine steps run after Load before the checks.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void WhatWasSavedComesBackOnLoad()
    {
        GameManager gm = World.Load();
        gm.inventoryManager.AddItem(gm.itemManager.GetItemById(7004), false);
        gm.inventoryManager.inventory.goldAmount = 321;
        gm.leftPlayerManager.stat.xp = 700;
        // Starting a talk and reading its row is expected to leave the guard, after the load, at
        // row 2 with one counted talk.
        gm.npcGuardAtLevel1.TalkBegins();
        gm.npcGuardAtLevel1.GetCurrentTalkRow();
        gm.characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, gm.itemManager.GetItemById(8000), CharacterSheetManager.PlayerPosition.LEFT);
        gm.gemAmount = 12;
        SaveManager.Save(gm);
        Assert.True(SaveManager.IsValidSave());
        Assert.True(File.Exists(SaveManager.GetFullSavePath() + "/savedGameV2Backup1.data"));

        gm.inventoryManager.inventory.goldAmount = 0;
        gm.leftPlayerManager.stat.xp = 0;
        // The guard is replaced with a new object, so its restored row and count can only come
        // from the save.
        gm.npcGuardAtLevel1 = new GuardAtLevel1(gm);
        gm.characterSheetManager.itemsLeftPlayer.Clear();
        gm.gemAmount = 0;
        SaveManager.Load();
        Engine.Step();
        Engine.Step();
        Assert.Equal(321, gm.inventoryManager.inventory.goldAmount);
        Assert.Equal(700, gm.leftPlayerManager.stat.xp);
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(7004));
        Assert.Equal((2, 1), (gm.npcGuardAtLevel1.npcData.currentTalkRow, gm.npcGuardAtLevel1.npcData.talkCount));
        Assert.Equal(8000, gm.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT).id);
        Assert.Equal(12, gm.GetCurrentGemAmount());

        File.AppendAllText(SaveManager.GetFullSavePath() + "/savedGameV2.data", " ");
        Assert.False(SaveManager.IsValidSave());
    }
}
