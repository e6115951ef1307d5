using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void WhatWasSavedComesBackOnLoad()
    {
        TestGameManager gm = World.Load();
        gm.inventoryManager.AddItem(gm.itemManager.GetItemById(7004), false);
        gm.inventoryManager.inventory.goldAmount = 321;
        gm.leftPlayerManager.stat.xp = 700;
        SaveManager.Save(gm);
        Assert.True(SaveManager.IsValidSave());

        gm.inventoryManager.inventory.goldAmount = 0;
        gm.leftPlayerManager.stat.xp = 0;
        SaveManager.Load();
        Engine.Step();
        Engine.Step();
        Assert.Equal(321, gm.inventoryManager.inventory.goldAmount);
        Assert.Equal(700, gm.leftPlayerManager.stat.xp);
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(7004));

        File.AppendAllText(SaveManager.GetFullSavePath() + "/savedGameV2.data", " ");
        Assert.False(SaveManager.IsValidSave());
    }
}
