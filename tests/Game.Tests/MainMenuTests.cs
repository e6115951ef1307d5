using UnityEngine;
using UnityEngine.SceneManagement;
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
        Engine.Step();
    }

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
        Play("NewGame", "type InputFieldLeft Aria", "type InputFieldRight Bram", "ChangleLeftAvatarSex 1", "ChangeLeftAvatarRight",
            "ChangeRightAvatarLeft", "AddToPower left", "AddToPower left", "RemoveFromPower left", "AddToDex right", "SaveCustomizedData",
            "SkipIntro", "wait 1");

        SaveFile save = SaveManager.GetCurrentSaveFile();
        Stat left = save.leftPlayerStat, right = save.rightPlayerStat;
        Assert.Equal(("Aria", 1, Stat.Sex.FEMAILE, 83, 75), (left.name, left.avatarIndex, left.sex, left.power, left.dexterity));
        Assert.Equal(("Bram", 11, Stat.Sex.MALE, 82, 76), (right.name, right.avatarIndex, right.sex, right.power, right.dexterity));
        Assert.True(SaveManager.IsValidSave());
        Assert.Contains("Scene 'level1'", log.ToString());

        Play("NewGame");
        Assert.Equal(new Vector2(0f, -212f), GameObject.Find("AreYouSurePanel").GetComponent<RectTransform>().anchoredPosition);
    }
}
