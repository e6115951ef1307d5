/*
 * Covers travel between levels: stepping on a teleport tile unlocks that level's entry in the
 * teleport panel, a skill brings the party to level1, the panel brings it back, and a gem or the
 * unstuck code returns it to level1's respawn point. Level scenes are registered with Engine
 * before travel, each with a named point whose position and yaw say where the party lands and
 * which way it faces. Scene changes take a short Engine.Run before the active scene and the
 * party's place are checked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TeleportTests : GameTest
{
    [Fact]
    public void ATeleportTileUnlocksItsLevelForThePanelAndHomewardLeadsToLevel1()
    {
        GameManager gm = World.Load("level3", () =>
        {
            // A tagged tile 6 units ahead with a 6 × 1 × 6 box, so one step forward puts the party
            // on it.
            var tile = new GameObject("Teleport", typeof(BoxCollider)) { tag = "teleport" };
            tile.transform.position = new Vector3(0f, 0f, 6f);
            tile.GetComponent<BoxCollider>().size = new Vector3(6f, 1f, 6f);
            // Yaw 270 makes the party face west when it arrives here.
            Point("LevelTeleportPoint", new Vector3(36f, 0f, 42f), 270f);
        });
        // Level1's arrival point at yaw 180, so the party faces south there.
        Engine.RegisterScene("level1", () => Point("LevelTeleportPoint", new Vector3(12f, 0f, 24f), 180f));
        GridMovement party = gm.playerPrefab.GetComponent<GridMovement>();

        party.ButtonForward();
        Engine.Run(1f);
        Assert.True(GameObject.Find("TeleportPanel").activeSelf);
        // The open panel pauses the game; time scale is back at 1 after travelling through it.
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Level/level3 Dynamic/teleport Unlocked!", gm.chatWindowText.text);
        Assert.Equal("Level/level3 (Dynamic/current location)", Entry("level3").transform.Find("Text").GetComponent<Text>().text);
        Assert.False(Entry("level3").GetComponent<Button>().interactable);
        // The current level's entry names it as the current location and can't be clicked, and
        // seven other entries are locked.
        Assert.Equal(7, Entries().Count(e => e.transform.Find("Text").GetComponent<Text>().text == "Dynamic/LOCKED" && !e.GetComponent<Button>().interactable));

        gm.CloseTeleportPanel();
        // Skill 15 is run for the left hero directly, without the action bar.
        gm.skillManager.GetSkillById(15).Run("left");
        Engine.Run(0.2f);
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        Assert.Equal((12f, 24f, Facing.SOUTH), (party.transform.position.x, party.transform.position.z, party.GetFacing()));
        Assert.False(gm.isLevelChangingInProgress);

        gm.OpenTeleportPanel();
        Engine.Step();
        // Away from level3, its entry loses the current-location note and can be used.
        Assert.Equal("Level/level3", Entry("level3").transform.Find("Text").GetComponent<Text>().text);
        Entry("level3").GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.2f);
        Assert.Equal("level3", SceneManager.GetActiveScene().name);
        Assert.Equal((36f, 42f, Facing.WEST), (party.transform.position.x, party.transform.position.z, party.GetFacing()));
        Assert.Equal(1f, Time.timeScale);
        // The unlock is stored in the save's data for level3.
        Assert.True(SaveManager.GetCurrentSaveFile().levelData["level3"].isTeleportUnlocked);
    }

    [Fact]
    public void AGemOrTheUnstuckCodeTakesThePartyBackToTheBlacksmith()
    {
        // The hook adds the unstuck code field under the canvas.
        GameManager gm = World.Load("level5", () => World.Child(GameObject.Find("Canvas"), "UnstuckCodeInput", typeof(InputField)));
        Engine.RegisterScene("level1", () => Point("LevelStartPointForRespawn", new Vector3(18f, 0f, 6f), 90f));
        InputField code = GameObject.Find("UnstuckCodeInput").GetComponent<InputField>();

        gm.BuyForGemTeleportToBlacksmith();
        code.text = "5812";
        gm.Unstuck();
        Engine.Step();
        // With no gems, neither the purchase nor Unstuck with code "5812" changes the scene; the
        // overlay reports the missing gem.
        Assert.Equal("level5", SceneManager.GetActiveScene().name);
        Assert.Equal("Dynamic/Not enough gem.", GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TMPro.TextMeshProUGUI>().text);

        gm.AddGems(3);
        gm.BuyForGemTeleportToBlacksmith();
        Engine.Run(0.2f);
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        // With three gems one is spent, and the save still names level5 as the current level.
        Assert.Equal(2, gm.GetCurrentGemAmount());
        Assert.Equal("level5", SaveManager.GetCurrentSaveFile().currentLevelName);
        Assert.Equal((18f, 6f, Facing.EAST), (gm.playerPrefab.transform.position.x, gm.playerPrefab.transform.position.z, gm.playerPrefab.GetComponent<GridMovement>().GetFacing()));

        // The party is moved away first so that the return to (18, 6) shows the code "5821" acted.
        gm.playerPrefab.transform.position = Vector3.zero;
        code.text = "5821";
        gm.Unstuck();
        Engine.Run(0.2f);
        Assert.Equal((18f, 6f), (gm.playerPrefab.transform.position.x, gm.playerPrefab.transform.position.z));
        Assert.False(gm.isLevelChangingInProgress);
    }

    private static TeleportElementUIButton[] Entries()
    {
        // The panel's entries in child order, each read as its button component.
        return GameObject.Find("TeleportPanelContent").transform.Cast<Transform>().Select(t => t.GetComponent<TeleportElementUIButton>()).ToArray();
    }

    private static TeleportElementUIButton Entry(string level)
    {
        // Single throws when no entry, or more than one, has this level id.
        return Entries().Single(e => e.levelId == level);
    }

    private static void Point(string name, Vector3 position, float yaw)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        // Only the yaw about the vertical axis is set, which decides the arrival facing.
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
    }
}
