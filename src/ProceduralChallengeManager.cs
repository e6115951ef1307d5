/*
 * Tracks the player's procedural challenge runs: a daily attempt limit, best times and completion
 * counts per level, and a UI tab listing levels 1 to 30. StartChallenge records the level and
 * start time, updates attempts, saves, and loads the procedural scene. Once that scene has loaded,
 * SceneLoaded hands the level to the generator manager. ExitFromDungeon later credits the
 * completion through LevelCompleted and teleports back to level1. A realtime coroutine refreshes
 * the attempts counter every second and resets it once the 24-hour window has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using TMPro;
using DG.Tweening;
using System.Linq;

public class ProceduralChallengeManager : MonoBehaviour
{
	public static ProceduralChallengeManager instance = null; //singleton

	public GameObject scrollViewGo = null;
	public GameObject notFoundYetGo = null;
	public Transform containerTransform = null;
	public GameObject proceduralDungeonElementPrefab = null;
	public GameObject levelCompletedPanelGo = null;
	public TextMeshProUGUI attemptsLeftText = null;

	public bool isEntranceFound = false;

	public int numberOfAttemptsToday = 0;

	int maxAttemptsPerDay = 3;
	/// <summary>
	/// 1440 minutes; the window starts whenever the counter resets, not at a fixed time of day.
	/// </summary>
	float minutesBetweenReset = 60f * 24f; //reset each 24 hours, from first generation of use
	/// <summary>
	/// MinValue is always in the past, so the first refresh resets the counter and opens a window.
	/// </summary>
	public DateTime attemptsResetAt = DateTime.MinValue;

	/// <summary>
	/// 0 means no run is in progress; LevelCompleted sets it back to 0.
	/// </summary>
	public int startedLevel = 0;
	/// <summary>
	/// Measured with unscaledTime, so time spent with timeScale at 0 still counts toward the run.
	/// </summary>
	public float startedAt = 0;
	public List<ProceduralLevelUserData> levelUserData = new List<ProceduralLevelUserData>();

	public List<ProceduralLevelData> proceduralLevelDatas = new List<ProceduralLevelData>();

	private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

    	// Loads every ProceduralLevelData asset under a Resources folder named
    	// ProceduralLevelDatas; lookups elsewhere match them by their level field.
    	proceduralLevelDatas = Resources.LoadAll<ProceduralLevelData>("ProceduralLevelDatas").ToList();
    }

	public int GetMaxAttemptsPerDay()
	{
		return maxAttemptsPerDay;
	}
	/// <summary>
	/// Highest level with at least one completion, or 0 when there is none; for example, records
	/// for level 3 (2 completions) and level 5 (0 completions) give 3.
	/// </summary>
	public int GetHighestLevelCompleted()
	{
		if(levelUserData == null || levelUserData.Count == 0)
		{
			return 0;
		}

		var usedDataList = levelUserData.FindAll(l => l.completedCount > 0);

		if(usedDataList.Count == 0)
		{
			return 0;
		}

		return usedDataList.Max(l => l.level);
	}
    void Start()
    {
    	levelCompletedPanelGo.SetActive(false);
    	CreateElements();
    	// Runs on GameManager as the coroutine host rather than on this object.
    	GameManager.instance.StartCoroutine(UpdateCoroutine());
    }

    public ProceduralLevelUserData GetUserDataForLevel(int _level)
    {
    	if(levelUserData == null)
    	{
    		return null;
    	}
    	return levelUserData.Find(l => l.level == _level);
    }

    /// <summary>
    /// Rebuilds the list: removes the old entries and creates one per level from 1 to 30; a level
    /// without a matching asset passes null data to its element.
    /// </summary>
    public void CreateElements()
    {
    	foreach (Transform child in containerTransform) 
    	{
        	GameObject.Destroy(child.gameObject);
		}

    	for (int i = 1; i <= 30; i++) 
    	{
    		GameObject go = Instantiate(proceduralDungeonElementPrefab, containerTransform) as GameObject;
    		var container = go.GetComponent<ProceduralDungeonTabElementUi>();
			container.Init(i, proceduralLevelDatas.Find(l => l.level == i));
		}
    }

    public void MainEntranceFound()
    {
    	isEntranceFound = true;
    }

    /// <summary>
    /// Shows the level list only after MainEntranceFound, otherwise the not-found notice; in both
    /// cases the counter and the elements are refreshed.
    /// </summary>
    public void OpenTab()
    {
    	if(isEntranceFound)
    	{
			notFoundYetGo.SetActive(false);
			scrollViewGo.SetActive(true);
		}
    	else
    	{
    		notFoundYetGo.SetActive(true);
    		scrollViewGo.SetActive(false);
    	}

		UpdateElements();
    }

    public IEnumerator UpdateCoroutine()
    {
    	while(true)
    	{
    		if(GameManager.instance.proceduralDungeonsTab.activeInHierarchy)
    		{
    			UpdateAttemptsText();
    		}

    		// A realtime wait, so the countdown keeps updating even when timeScale is 0.
    		yield return new WaitForSecondsRealtime(1f);
    	}
    }

    public void ResetTimers() //debug
    {
    	numberOfAttemptsToday = 0;
    	attemptsResetAt = DateTime.Now.AddMinutes(minutesBetweenReset);
    	UpdateElements();
    }

    /// <summary>
    /// Resets the counter once the window has passed, then shows the remaining attempts as "2/3",
    /// or, when none remain, an hh:mm:ss countdown to the reset.
    /// </summary>
    void UpdateAttemptsText()
    {
		if(attemptsResetAt < DateTime.Now)
		{
			numberOfAttemptsToday = 0;
			attemptsResetAt = DateTime.Now.AddMinutes(minutesBetweenReset);
			UpdateElements();
		}

		if((maxAttemptsPerDay - numberOfAttemptsToday) > 0)
		{
    		attemptsLeftText.text = (maxAttemptsPerDay - numberOfAttemptsToday) + "/" + maxAttemptsPerDay;
    	}
    	else
    	{
    		TimeSpan timeSpan = attemptsResetAt - GameManager.instance.dailyDungeonManager.GetCurrentDateTime();
    		// Only hours, minutes and seconds are shown; for example, 5 h 3 min 9 s left shows
    		// 05:03:09.
    		attemptsLeftText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    	}
    }

    public void UpdateElements()
    {
    	UpdateAttemptsText();

    	foreach (Transform child in containerTransform) 
    	{
			child.GetComponent<ProceduralDungeonTabElementUi>().UpdateElements();
		}
    }

    public bool IsProceduralScene(string _sceneName)
    {
		if(_sceneName == "proceduralChallengeLevelDunGen")
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Starts a run of the given level. The sceneLoaded handler is attached before the scene load,
    /// and the save happens before the current scene is left.
    /// </summary>
    public void StartChallenge(int _level)
    {
    	string eventName = "ProceduralLevelStart";
        string parameterName = "name";
        Dictionary<string, object> parameters = new Dictionary<string, object> {
            { parameterName, _level }
        };
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);

    	GameManager.instance.CloseQuestPanel();

    	startedLevel = _level;
    	startedAt = Time.unscaledTime;

    	// Procedural keys from an earlier run are removed, so each run starts without them.
    	RemoveProceduralKeys();
    	
    	var userData = GetUserDataForLevel(_level);
    	// A level's first-ever start only creates its record and uses no attempt; each later start
    	// of that level uses one.
    	if(userData != null)
    	{
    		numberOfAttemptsToday++; //only started challanges should count
    	}

    	if(userData == null)
    	{
    		levelUserData.Add(new ProceduralLevelUserData
			{
				level = _level
			});
    	}

    	GuiManager.instance.ShowProceduralDungeonLoading();
		GameManager.instance.isLevelChangingInProgress = true;
		GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().FinishMovingImmediately();

		// SceneLoaded unsubscribes itself, so it runs once per start.
		SceneManager.sceneLoaded += SceneLoaded;
        //save everything from dirty cache
        SaveManager.Save(GameManager.instance, false);
		SceneManager.LoadScene("proceduralChallengeLevelDunGen");
    }

    //use this when we need asynchronous behaviour
    void SceneLoaded(Scene newScene, LoadSceneMode mode)
    {
    	SceneManager.sceneLoaded -= SceneLoaded;

    	GameManager.instance.enemyInfoPanel.SetActive(false);
    	GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;

    	var saveFile = SaveManager.GetCurrentSaveFile();
    	GameManager.instance.ResetVariablesAfterLevelChange();
        GameManager.instance.SetCompass();

        // Unity runs Awake in the new scene before sceneLoaded fires, so the generator manager's
        // singleton is already set here.
        ProceduralChallengeGeneratorManager.instance.GenerateDungeon(startedLevel);
	}

    /// <summary>
    /// Fades the panel in from transparent over half a second; SetUpdate(true) makes the tween
    /// ignore timeScale.
    /// </summary>
    public void OpenLevelCompletedPanel()
    {
    	levelCompletedPanelGo.GetComponent<CanvasGroup>().alpha = 0;
    	levelCompletedPanelGo.SetActive(true);

    	levelCompletedPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
    	levelCompletedPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetUpdate(true);
    }

    public void ExitFromDungeon()
    {
        LevelCompleted();

    	levelCompletedPanelGo.gameObject.SetActive(false);
    	GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
    	GameManager.instance.TeleportToLevel("level1", true);
    }
    
    public void BackToDungeonClick()
    {
    	levelCompletedPanelGo.SetActive(false);
    }

    public void RemoveProceduralKeys()
    {
    	GameManager.instance.inventoryManager.RemoveItemById(9050, 99);
    	GameManager.instance.inventoryManager.RemoveItemById(9051, 99);
    	GameManager.instance.inventoryManager.RemoveItemById(9052, 99);
    }

    /// <summary>
    /// Credits the run stored in startedLevel: the keys are removed, the best time is kept if this
    /// run is faster or no time is set, the completion is counted, and startedLevel is cleared.
    /// </summary>
    void LevelCompleted()
    {
    	string eventName = "ProceduralLevelCompleted";
        string parameterName = "name";
        Dictionary<string, object> parameters = new Dictionary<string, object> {
            { parameterName, startedLevel }
        };
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);


    	RemoveProceduralKeys();

    	var userData = GetUserDataForLevel(startedLevel);
    	if(userData != null)
    	{
    		var time = Time.unscaledTime - startedAt;
    		// A bestTime of 0 means no time yet; for example, a best of 120 s and a 95 s run store
    		// 95.
    		if(time < userData.bestTime || userData.bestTime == 0)
    		{
    			userData.bestTime = time;
    		}
    		userData.completedCount++;
    	}
    	
    	startedLevel = 0;
    }
}
