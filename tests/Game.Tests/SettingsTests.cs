/*
 * Checks that the settings panel's choices take effect and survive a restart, that the pause menu
 * stops time and audio, that saving waits for a step to end, and that the leaderboard is refused
 * when no one is signed in. The restart calls Engine.Reset, rebuilds the main menu and loads the
 * level again, so the second AssertApplied can pass only through stored settings. AssertApplied
 * lists the effects the chosen values are expected to have.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SettingsChosenInTheLevelAreKeptAcrossARestart()
    {
        GameManager gm = World.Load();
        LocalNotificationManager reminders = LocalNotificationManager.instance;
        Engine.Step();
        World.Press("ButtonMenu");
        World.Press("SettingsButton");
        // One value per dropdown named in World.dropdowns, in the same order; the minimap rotation
        // and reminder dropdowns are set on their own below.
        int[] chosen = { 0, 3, 0, 1, 1, 1, 3 };
        for (int i = 0; i < chosen.Length; i++)
        {
            Setting(World.dropdowns[i]).value = chosen[i];
        }
        GuiManager.instance.minimapRotationDropdown.value = 1;
        reminders.settingsDropdown.value = 0;
        World.Press("CloseSettingsButton");
        Engine.Run(0.5f);
        AssertApplied(gm, reminders);

        Engine.Reset();
        Engine.RegisterScene("mainMenu", MainMenuScene.Build);
        SceneManager.LoadScene("mainMenu");
        Engine.Step();
        gm = World.Load();
        reminders = LocalNotificationManager.instance;
        Engine.Step();
        // Reopening the panel after the restart must show each dropdown at its chosen value.
        gm.OpenSettingsPanel();
        for (int i = 0; i < chosen.Length; i++)
        {
            Assert.Equal(chosen[i], Setting(World.dropdowns[i]).value);
        }
        AssertApplied(gm, reminders);
    }

    [Fact]
    public void ThePauseMenuStopsTimeAndSaveAndExitSavesAndReturnsToTheMainMenu()
    {
        GameManager gm = World.Load();
        Engine.RegisterScene("mainMenu", MainMenuScene.Build);
        gm.inventoryManager.inventory.goldAmount = 77;
        GameObject menu = GameObject.Find("Canvas").transform.Find("MainMenuPanel").gameObject;
        World.Press("ButtonMenu");
        Engine.Run(0.3f);
        // After 0.3 seconds the pause has stopped time and audio, and the menu has faded fully in.
        Assert.Equal((0f, true, 1f), (Time.timeScale, AudioListener.pause, menu.GetComponent<CanvasGroup>().alpha));
        World.Press("ResumeGame");
        Engine.Run(0.3f);
        Assert.Equal((1f, false, false), (Time.timeScale, AudioListener.pause, menu.activeSelf));

        // SaveGame pressed during a step does nothing yet: the game stays in level1 and no save is
        // written.
        gm.playerPrefab.GetComponent<GridMovement>().ButtonForward();
        World.Press("SaveGame");
        Engine.Step();
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        Assert.False(SaveManager.IsSaveExists());
        // Once the step has ended, a second SaveGame saves, and two steps bring up the main menu
        // with time running and the level's objects gone.
        Engine.Run(1f);
        World.Press("ButtonMenu");
        World.Press("SaveGame");
        Engine.Step();
        Engine.Step();
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // GameManager.instance is tested as a Unity object, which compares as false once it is
        // destroyed.
        Assert.False(GameManager.instance);
        Assert.Null(GameObject.Find("PlayerPrefab"));
        Assert.NotNull(GameObject.Find("ButtonContinue"));
        Assert.True(SaveManager.IsValidSave());
        // The save must hold the level name and the 77 gold set earlier.
        Assert.Equal(("level1", 77), (SaveManager.GetCurrentSaveFile().currentLevelName, SaveManager.GetCurrentSaveFile().inventory.goldAmount));
    }

    [Fact]
    public void TheLeaderboardIsRefusedWhileThePlayerIsNotSignedIn()
    {
        World.Load();
        Assert.True(GuiManager.instance.leaderboardButtonGo.activeSelf);
        // A new manager is added only for this check. Without sign-in, ShowLeaderboard must record
        // the login as cancelled and log nothing about a leaderboard.
        GooglePlayManager play = new GameObject("GooglePlayManager").AddComponent<GooglePlayManager>();
        play.ShowLeaderboard();
        Assert.False(play.isUserAuthenticated);
        Assert.Equal(1, PlayerPrefs.GetInt("isUserCancelledLogin", 0));
        Assert.DoesNotContain("leaderboard", log.ToString());
    }

    private static void AssertApplied(GameManager gm, LocalNotificationManager reminders)
    {
        Assert.Equal(30, Application.targetFrameRate);
        Assert.True(gm.fpsDisplay.enabled);
        Assert.True(AudioListener.pause);
        Assert.Equal((1, 1), (gm.headMovement, gm.isSwipeInverted));
        Assert.Equal("French", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.True(GuiManager.instance.isMinimapRotationTurnedOn);
        Assert.Equal((0, 0), (reminders.isEnabled, reminders.settingsDropdown.value));
    }

    private static Dropdown Setting(string name)
    {
        // The lookup is by name each time, so after the restart the dropdowns of the newly loaded
        // scene are the ones read.
        return GameObject.Find(name).GetComponent<Dropdown>();
    }
}
