/*
 * Builds one row per daily dungeon under containerTransform from GameManager's dailyDungeonManager
 * list. CreateElements rebuilds the rows and UpdateElements refreshes them in place. The
 * completion panel is hidden at Start and faded in by OpenLevelCompletedPanel. It is closed either
 * by ExitFromDungeon, which records the completion and teleports to level1, or by
 * BackToDungeonClick, which only hides it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the daily dungeon tab: one row per daily dungeon, the tab's notification icon, and the
/// panel shown at a dungeon's completion teleport.
/// </summary>
public class DailyDungeonManagerUi : MonoBehaviour
{
    public static DailyDungeonManagerUi instance = null; //singleton

    public Transform containerTransform = null;
    public GameObject dailyDungeonElementPrefab = null;
    public GameObject levelCompletedPanelGo = null;
    public GameObject iconGo = null;

    private void Awake()
    {
        // A second copy destroys its own GameObject, so the static reference keeps pointing at the
        // first one.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        levelCompletedPanelGo.SetActive(false);
        CreateElements();
    }

    public void CreateElements()
    {
        // Destroy takes effect at the end of the frame, so within this frame the old rows still
        // sit next to the new ones.
        foreach (Transform child in containerTransform)
        {
            GameObject.Destroy(child.gameObject);
        }

        foreach (DailyDungeon dailyDungeon in GameManager.instance.dailyDungeonManager.dailyDungeons)
        {
            GameObject go = Instantiate(dailyDungeonElementPrefab, containerTransform);
            go.GetComponent<DailyDungeonTabElementUi>().Init(dailyDungeon);
        }
    }

    public bool IsPanelOpen()
    {
        return GameManager.instance.dailyDungeonsTab.activeInHierarchy;
    }

    public void UpdateElements()
    {
        foreach (Transform child in containerTransform)
        {
            child.GetComponent<DailyDungeonTabElementUi>().UpdateElements();
        }
    }

    public void HideIcon()
    {
        iconGo.SetActive(false);
    }

    public void OpenLevelCompletedPanel()
    {
        // Alpha is set to 0 before the panel is activated, so it does not show at full opacity
        // before the fade starts.
        levelCompletedPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        levelCompletedPanelGo.SetActive(true);

        levelCompletedPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // SetUpdate(true) makes the tween ignore Time.timeScale, so the panel still fades in while
        // the game is paused.
        levelCompletedPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);
    }

    public void ExitFromDungeon()
    {
        // The completion is counted before teleporting out.
        GameManager.instance.dailyDungeonManager.LevelCompleted();

        levelCompletedPanelGo.SetActive(false);
        // GameObject.Find only sees active objects; if LoadingText is inactive or absent, this
        // line throws before the teleport.
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        GameManager.instance.TeleportToLevel("level1", true);
    }

    public void BackToDungeonClick()
    {
        levelCompletedPanelGo.SetActive(false);
    }
}
