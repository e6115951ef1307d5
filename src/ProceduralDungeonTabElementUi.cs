/*
 * Fills one row of the procedural dungeon list from a level number and its ProceduralLevelData,
 * and starts that level's challenge from the button. UpdateElements first resets the texts, then
 * stops at the first case that decides the button. Missing level data shows "Soon...". God mode
 * enables Start. Levels beyond the highest completed plus one are locked. Otherwise Start is
 * pressable only while today's attempts are under the daily maximum.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProceduralDungeonTabElementUi : MonoBehaviour
{
    public int level = 1;
    private ProceduralLevelData proceduralLevelData;

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI bestTimeText;
    public TextMeshProUGUI completedCountText;
    public TextMeshProUGUI lootLevelText;
    public Button startButton;
    public TextMeshProUGUI startButtonText;
    
    /// <summary>
    /// A null level data makes the row show "Soon..." with a disabled button.
    /// </summary>
    public void Init(int _level, ProceduralLevelData _proceduralLevelData)
    {
        level = _level;
        proceduralLevelData = _proceduralLevelData;
        UpdateElements();
    }

    public void UpdateElements()
    {
        levelText.text = "Level " + level;
        
        lootLevelText.text = "";
        bestTimeText.text = "Best time: n/a";
        completedCountText.text = "Completed 0 times";

        if (proceduralLevelData == null)
        {
            levelText.text = "Soon...";
            startButtonText.text = "Soon..";
            startButton.interactable = false;
            startButton.gameObject.SetActive(true);
            bestTimeText.gameObject.SetActive(false);
            
            return;
        }
        
        lootLevelText.text = proceduralLevelData.rewardMinDropLevel + "-" + proceduralLevelData.rewardMaxDropLevel;
        
        if (GameManager.instance.IsGodModeActive())
        {
            startButtonText.text = "Start";
            startButton.interactable = true;
            return;
        }

        // Example: with highest completed level 2, level 3 is playable and level 4 is locked.
        if (ProceduralChallengeManager.instance.GetHighestLevelCompleted() + 1 < level)
        {
            startButtonText.text = "Locked";
            startButton.interactable = false;
            return;
        }

        ProceduralLevelUserData proceduralLevelUserData = ProceduralChallengeManager.instance.GetUserDataForLevel(level);

        // The best time and count keep their defaults unless the level was completed at least
        // once.
        if (proceduralLevelUserData != null)
        {
            if (proceduralLevelUserData.completedCount > 0)
            {
                bestTimeText.text = "Best time: " + proceduralLevelUserData.bestTime;
                completedCountText.text = "Completed " + proceduralLevelUserData.completedCount + " times";
            }
        }

        if (ProceduralChallengeManager.instance.numberOfAttemptsToday <
            ProceduralChallengeManager.instance.GetMaxAttemptsPerDay())
        {
            startButtonText.text = "Start";
            startButton.interactable = true;
            return;
        }

        // With no attempts left the button still reads "Start" but cannot be pressed.
        startButtonText.text = "Start";
        startButton.interactable = false;
    }

    public void StartButtonClick()
    {
        ProceduralChallengeManager.instance.StartChallenge(level);
    }
}
