/*
 * Shows one daily dungeon in the daily dungeon panel together with its three difficulty buttons.
 * Init binds the dungeon and sets placeholder texts, then starts a coroutine on GameManager that
 * calls UpdateElements once per real-time second while the panel is open. UpdateElements checks
 * states in priority order: not unlocked, in progress, level too low, then open or waiting. The
 * Start methods recheck IsOpen before starting the chosen difficulty and redraw at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyDungeonTabElementUi : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI completedText;
    public TextMeshProUGUI startedText;
    public TextMeshProUGUI easyLootLevelText;
    public TextMeshProUGUI mediumLootLevelText;
    public TextMeshProUGUI hardLootLevelText;

    public Button easyButton;
    public Button mediumButton;
    public Button hardButton;

    public Image backgroundImage;

    public DailyDungeon dailyDungeon;

    public void Init(DailyDungeon _dailyDungeon)
    {
        dailyDungeon = _dailyDungeon;
        nameText.text = dailyDungeon.name;

        timerText.text = "??";
        completedText.text = "Completed 0/0/0 times";
        startedText.text = "Started 0/0/0 times";
        backgroundImage.color = dailyDungeon.backgroundImageColor;

        // Runs on GameManager rather than on this component, so the loop is not tied to this
        // object's enabled state; each call to Init starts another loop.
        GameManager.instance.StartCoroutine(UpdateCoroutine());
    }

    public IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (DailyDungeonManagerUi.instance.IsPanelOpen())
            {
                UpdateElements();
            }
            // A realtime wait keeps the refresh going while Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    public void UpdateElements()
    {
        // The coming-soon state clears all counter and loot texts and locks the buttons.
        if (!dailyDungeon.isUnlockedByStory)
        {
            nameText.text = dailyDungeon.name;
            timerText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Daily Dungeon Coming Soon");
            completedText.text = "";
            startedText.text = "";
            easyLootLevelText.text = "";
            mediumLootLevelText.text = "";
            hardLootLevelText.text = "";
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            return;
        }

        // A run in progress takes priority over the level and timer checks, so its buttons stay
        // locked until startedDungeon is cleared.
        if (GameManager.instance.dailyDungeonManager.startedDungeon == dailyDungeon)
        {
            timerText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/In progress");
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            startedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
            return;
        }


        // Both players must reach requiredLevel; for example, requiredLevel 10 with player levels
        // 12 and 9 shows the requires-level text.
        if (dailyDungeon.requiredLevel > GameManager.instance.leftPlayerManager.stat.level || dailyDungeon.requiredLevel > GameManager.instance.rightPlayerManager.stat.level)
        {
            timerText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Requires level x"), dailyDungeon.requiredLevel);
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            return;
        }

        if (dailyDungeon.IsOpen())
        {
            timerText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Open");
            // Only one run is allowed at a time: while any dungeon is started, open dungeons keep
            // their buttons locked.
            if (GameManager.instance.dailyDungeonManager.startedDungeon == null)
            {
                easyButton.interactable = true;
                mediumButton.interactable = true;
                hardButton.interactable = true;
            }
            else
            {
                easyButton.interactable = false;
                mediumButton.interactable = false;
                hardButton.interactable = false;
            }

            startedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
        }
        else
        {
            // A closed dungeon shows the remaining wait from GetOpensIn.
            timerText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Opens in x"), dailyDungeon.GetOpensIn());
            easyButton.interactable = false;
            mediumButton.interactable = false;
            hardButton.interactable = false;
            startedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Started x,x,x times"), dailyDungeon.timesStartedEasy, dailyDungeon.timesStartedMedium, dailyDungeon.timesStartedHard);
            completedText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Completed x,x,x times"), dailyDungeon.timesCompletedEasy, dailyDungeon.timesCompletedMedium, dailyDungeon.timesCompletedHard);
        }



    }

    /// <summary>
    /// IsOpen is checked again because the buttons are refreshed only once per second and may lag
    /// behind; UpdateElements then redraws immediately.
    /// </summary>
    public void StartEasy()
    {
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartEasy();
            UpdateElements();
        }
    }

    public void StartMedium()
    {
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartMedium();
            UpdateElements();
        }
    }

    public void StartHard()
    {
        if (dailyDungeon.IsOpen())
        {
            dailyDungeon.StartHard();
            UpdateElements();
        }
    }
}
