/*
 * Drives the main menu end to end by sending text commands through HostCommand, then reading the
 * save, the log and the scene objects the commands leave behind. The constructor builds the menu
 * scene before each test, so every test starts on a ready menu. The tests cover a new game's hero
 * setup, continuing from a good, an edited or a cut save, per-profile saves, the rate panel and
 * quitting. SaveManager holds the state that commands and asserts share, and log gathers engine
 * calls such as opened URLs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu jobs, driven through the start's own scene and commands.
/// </summary>
public class MainMenuTests : GameTest
{
    public MainMenuTests()
    {
        Engine.RegisterScene("mainMenu", MainMenuScene.Build);
        SceneManager.LoadScene("mainMenu");
        // One Engine.Step lets the loaded menu scene build before a test sends its first command.
        Engine.Step();
    }

    /// <summary>
    /// Runs each line in order, one command at a time; lines such as "wait 1" are commands too, and
    /// they let time pass between steps like skipping the intro and loading the level.
    /// </summary>
    private static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            HostCommand.Run(line);
        }
    }

    [Fact]
    public void NewGameSavesTheChosenHeroesAndAsksForLevel1()
    {
        // The asserts expect two adds and one remove to leave the left hero's power one above the
        // right hero's untouched 82. One dexterity add should put the right hero at 76 against the
        // left hero's 75. Moved left once, the right avatar is expected at index 11.
        Play("NewGame", "type InputFieldLeft Aria", "type InputFieldRight Bram", "ChangleLeftAvatarSex 1", "ChangeLeftAvatarRight",
            "ChangeRightAvatarLeft", "AddToPower left", "AddToPower left", "RemoveFromPower left", "AddToDex right", "SaveCustomizedData",
            "SkipIntro", "wait 1");

        SaveFile save = SaveManager.GetCurrentSaveFile();
        Stat left = save.leftPlayerStat, right = save.rightPlayerStat;
        Assert.Equal(("Aria", 1, Stat.Sex.FEMAILE, 83, 75), (left.name, left.avatarIndex, left.sex, left.power, left.dexterity));
        Assert.Equal(("Bram", 11, Stat.Sex.MALE, 82, 76), (right.name, right.avatarIndex, right.sex, right.power, right.dexterity));
        Assert.True(SaveManager.IsValidSave());
        // Saving the heroes and skipping the intro is expected to log a load of level1.
        Assert.Contains("Scene 'level1'", log.ToString());

        // Now that a save exists, a second new game raises the confirmation panel, shown at (0,
        // -212), instead of starting over.
        Play("NewGame");
        Assert.Equal(new Vector2(0f, -212f), GameObject.Find("AreYouSurePanel").GetComponent<RectTransform>().anchoredPosition);
    }

    [Fact]
    public void ContinueReloadsTheSavedLevelButNotATamperedSave()
    {
        // The save comes from a live level: both heroes' stats are raised and written through
        // SaveAndExit, and the file is then read back as raw text.
        GameManager gm = World.Load();
        gm.leftPlayerManager.stat.power = 90;
        gm.rightPlayerManager.stat.dexterity = 81;
        gm.SaveAndExit();
        Engine.Step();
        string save = SaveManager.GetFullSavePath() + "/savedGameV2.data";
        string json = File.ReadAllText(save);
        // Only one number changes and the JSON stays well formed, yet Continue must still reject
        // the file with the invalid-save panel.
        File.WriteAllText(save, json.Replace("\"power\":90", "\"power\":99"));

        Play("Continue", "wait 1");
        MainMenuManager menu = Object.FindObjectsOfType<MainMenuManager>()[0];
        Assert.True(menu.invalidSaveFilePanelGo.activeSelf);
        menu.invalidSaveFilePanelGo.SetActive(false);
        // Cutting the file in half is the second bad case, and the menu must stay on mainMenu.
        File.WriteAllText(save, json.Substring(0, json.Length / 2));
        Play("Continue", "wait 1");
        Assert.True(menu.invalidSaveFilePanelGo.activeSelf);
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);

        // With the original text restored, Continue loads level1, and each calculated stat is
        // expected to equal its saved base value.
        File.WriteAllText(save, json);
        Play("Continue", "wait 1");
        gm = (GameManager)GameManager.instance;
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        Stat left = gm.leftPlayerManager.stat, right = gm.rightPlayerManager.stat;
        Assert.Equal((90, 90, 81, 81), (left.power, left.calculatedPower, right.dexterity, right.calculatedDexterity));
    }

    [Fact]
    public void EachProfileKeepsItsOwnSave()
    {
        // Profile 2 is picked before the new game, so its save must land in a profile_2 folder
        // under dataDir and not at the root.
        Play("OpenSelectProfilePanel", "SelectProfile 2", "NewGame", "type InputFieldLeft Cora", "SaveCustomizedData", "SkipIntro", "wait 1");

        Assert.Equal(2, SaveManager.GetSaveProfiles().selectedProfileNumber);
        Assert.True(File.Exists(Path.Combine(dataDir, "profile_2", "savedGameV2.data")));
        Assert.False(File.Exists(Path.Combine(dataDir, "savedGameV2.data")));
        Assert.Equal("Cora", SaveManager.GetCurrentSaveFile().leftPlayerStat.name);

        // The Continue button appears only for a profile that has a save: it is absent on profile
        // 1 and back on profile 2.
        Play("SelectProfile 1");
        Assert.Null(GameObject.Find("ButtonContinue"));
        Play("SelectProfile 2");
        Assert.NotNull(GameObject.Find("ButtonContinue"));
    }

    [Fact]
    public void RatePanelAsksAtLevel7AndLeadsToTheStoreOrToFeedback()
    {
        Play("SelectProfile 2");
        // A level 7 save, written straight through SaveManager, sets up the case where Continue
        // opens the rate panel instead of showing the loading text.
        SaveManager.NewGame(new Stat { level = 7 }, new Stat());
        MainMenuManager menu = Object.FindObjectsOfType<MainMenuManager>()[0];
        Text loading = GameObject.Find("Loading").GetComponent<Text>();

        Play("Continue");
        Assert.True(menu.ratePanelGo.activeSelf && menu.rateStep1PanelGo.activeSelf);
        Assert.False(loading.enabled);

        // Five stars and then the rate button mark the profiles as rated, open the store page and
        // close the panel.
        Play("star5.Clicked", "RateButtonPressAfterGoodRate");
        Assert.True(SaveManager.GetSaveProfiles().isRated);
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.example.dungeoncrawler", log.ToString());
        Assert.False(menu.ratePanelGo.activeSelf);

        // Three stars light the stars only up to the third and lead to the feedback panel rather
        // than the store panel.
        Play("OpenRatePanel", "star3.Clicked");
        Assert.True(menu.star3.starSelectedGo.activeSelf && !menu.star4.starSelectedGo.activeSelf);
        Assert.True(menu.sendFeedbackPanelGo.activeSelf && !menu.rateAtStorePanelGo.activeSelf);
        Play("SendFeedbackFromRatePanel", "ShareButtonPress", "OpenFacebookUrl");
        Assert.Contains("Application.OpenURL: mailto:feedback@studio.example?subject=Feedback%20(v", log.ToString());
        Assert.Contains("Share: ", log.ToString());
        Assert.Contains("Application.OpenURL: https://www.facebook.com/", log.ToString());

        // After the rating, Continue shows the loading text instead of the rate panel.
        Play("Continue");
        Assert.True(loading.enabled);
    }

    [Fact]
    public void ExitQuitsTheApplication()
    {
        Play("ExitGame");
        Assert.True(Engine.QuitRequested);
    }
}
