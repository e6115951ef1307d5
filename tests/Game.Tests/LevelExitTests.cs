/*
 * Walks the party into a changeLevel trigger twice. An exit to level12 shows BetaEndOverlay
 * without saving or changing scene. An exit to the registered level2 saves, loads that scene and
 * places the party on the named starting point.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelExitTests : GameTest
{
    [Fact]
    public void WalkingIntoAnExitSavesAndPlacesThePartyInTheNextLevel()
    {
        ChangeLevelTrigger exit = null;
        GameManager gm = World.Load("level1", () =>
        {
            // The trigger is 3 units ahead, wide and thin, so the party's forward move enters it.
            var go = new GameObject("Exit", typeof(BoxCollider), typeof(ChangeLevelTrigger)) { tag = "changeLevel" };
            go.transform.position = new Vector3(0f, 0f, 3f);
            go.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 0.5f);
            exit = go.GetComponent<ChangeLevelTrigger>();
        });
        Engine.RegisterScene("level2", () =>
        {
            var start = new GameObject("FromLevel1");
            start.transform.position = new Vector3(30f, 5f, 60f);
            start.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        });
        GridMovement party = gm.playerPrefab.GetComponent<GridMovement>();
        gm.inventoryManager.inventory.goldAmount = 42;

        // With level12 as the exit, the beta end overlay appears, nothing is saved and level1
        // stays active.
        exit.levelName = "level12";
        party.ButtonForward();
        Engine.Step();
        Assert.True(GameObject.Find("BetaEndOverlay").activeSelf);
        Assert.False(SaveManager.IsSaveExists());
        Assert.Equal("level1", SceneManager.GetActiveScene().name);

        exit.levelName = "level2";
        exit.startingPointName = "FromLevel1";
        party.ButtonForward();
        Engine.Step();
        // The new scene is given two frames to load.
        Engine.Step();
        Assert.Equal("level2", SceneManager.GetActiveScene().name);
        // The save is written before leaving: it holds the 42 gold, and level1 as
        // currentLevelName.
        Assert.Equal(42, SaveManager.GetCurrentSaveFile().inventory.goldAmount);
        Assert.Equal("level1", SaveManager.GetCurrentSaveFile().currentLevelName);
        // The party takes the start point's x and z but not its y of 5; the 90-degree turn reads
        // back as EAST.
        Assert.Equal(new Vector3(30f, 0f, 60f), party.transform.position);
        Assert.Equal(Facing.EAST, party.GetFacing());
        // Once placed, the level change counts as finished and the loading text is hidden.
        Assert.False(gm.isLevelChangingInProgress);
        Assert.False(GameObject.Find("LoadingText").GetComponent<Text>().enabled);
    }
}
