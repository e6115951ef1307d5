/*
 * Acts as the long-lived hub of a two-hero dungeon game. It wires up the scene UI, the two hero
 * components and a set of plain C# manager objects, then runs panels, settings, the skill bars,
 * enemy targeting and every scene change. Awake finds UI objects by name before hiding them,
 * creates the managers and seeds eight skill slots per hero. Every scene change follows the same
 * pattern: set isLevelChangingInProgress, usually save, subscribe a sceneLoaded handler that
 * removes itself, load the scene, then place the party at a named start point and replay per-level
 * save data through the LoadLevelDataFor methods. Several panels pause the game with
 * Time.timeScale = 0, so their tweens either use SetUpdate(true) or start only after time is
 * unpaused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using DG.Tweening;
using Firebase;
using Firebase.Crashlytics;
using I2.Loc;

/// <summary>
/// Singleton MonoBehaviour kept alive across scene loads with DontDestroyOnLoad. Other scripts
/// reach it through the static instance field. Most scene objects it touches are looked up by their
/// exact GameObject name, so renaming an object in a scene breaks these lookups with a null
/// reference at runtime rather than a compile error.
/// </summary>
public class GameManager : MonoBehaviour {
    
    public LayerMask enemyLayerMask;
    public LayerMask playerAndWallLayerMask;

    // prefabs
    public Text chatWindowText;
    public GameObject chatWindowGo;
    public GameObject playerPrefab;
    public GameObject leftPlayer;
    public GameObject rightPlayer;
    public GameObject leftSheetGO;
    public GameObject rightSheetGO;
    public LeftPlayer leftPlayerManager;
    public RightPlayer rightPlayerManager;
    /// <summary>
    /// Awake fills the avatar atlas, the sprite array and the two gender lists. Sprites whose name
    /// contains "m_" go to the male list and every other sprite goes to the female list.
    /// UpdateAvatars indexes one list with stat.avatarIndex, so an index at or beyond that list's
    /// count throws.
    /// </summary>
    private SpriteAtlas avatarAtlas;
    private Sprite[] avatarSpriteArray;
    private List<Sprite> avatarSpriteArrayMale = new List<Sprite>();
    private List<Sprite> avatarSpriteArrayFemale = new List<Sprite>();
    public SpriteAtlas itemsAtlas;
    public SpriteAtlas skillsAtlas;

    // info
    public bool isGameOver = false;
    /// <summary>
    /// Set from the Firebase dependency-check continuation only when the status is Available. Until
    /// then SetCrashlyticsValues returns without writing any keys, so calls made early in startup
    /// are silently skipped.
    /// </summary>
    private bool isFirebaseReady = false;

    // managers
    public InventoryManager inventoryManager;
    public NpcInventoryManager npcInventoryManager;
    public ItemManager itemManager;
    public CharacterSheetManager characterSheetManager;
    public SkillManager skillManager;
    public LevelManager levelManager;
    public QuestManager questManager;
    public NoteManager noteManager;
    public SideQuestManager sideQuestManager;
    public DailyDungeonManager dailyDungeonManager;
    public IAPBuffManager iAPBuffManager;
    public IAPElementManager iapElementManager;

    /// <summary>
    /// Name of the spawn object chosen by LevelChangeFromPlayerMovement, read after the new scene
    /// loads. An empty string makes the loaded-scene handler fall back to the object named
    /// "LevelStartPoint".
    /// </summary>
    private string startingPointForLoadedLevel = "";
    [HideInInspector] public delegate void OnSpellReachTargetEvent();

    // fight
    private float maxAngleToAttack = 90f;
    /// <summary>
    /// Melee target list used by GetClosestEnemy and DealDamageToAllEnemiesInRange.
    /// ResetVariablesAfterLevelChange clears it on scene changes, so it does not keep enemies from
    /// the previous scene.
    /// </summary>
    private List<BaseEnemy> enemiesInAttackRange = new List<BaseEnemy>();
    private List<BaseEnemy> enemiesInSight = new List<BaseEnemy>();

    // skills
    public Dictionary<int, Skill> leftPlayerSkillSlots = new Dictionary<int, Skill>();
    public Dictionary<int, Skill> rightPlayerSkillSlots = new Dictionary<int, Skill>();

    /// <summary>
    /// getLevelForSkill reads this with the indexer, so asking for a skill id that has no entry
    /// throws KeyNotFoundException instead of returning the default of 1.
    /// </summary>
    private Dictionary<int, int> leftPlayerSkillLevels = new Dictionary<int, int>(); // <skillId, skillLevel>
    private Dictionary<int, int> rightPlayerSkillLevels = new Dictionary<int, int>(); // <skillId, skillLevel>
    public Camera mainCamera;

    private GameObject skillsPanelContent;
    private GameObject abilityPanelAbilities;
    private GameObject skillsPanel;
    [HideInInspector] public GameObject inventoryPanel;
    private GameObject mainMenuPanel;
    private GameObject gameOverPanel;
    private GameObject teleportPanel;
    private GameObject teleportPanelContent;
    private GameObject blacksmithPanel;
    private GameObject npcPanel;
    private GameObject npcTalkPanel;
    private Text npcTalkPanelText;
    private GameObject npcTalkTradeButton;
    private GameObject npcTalkPanelNextButton;
    private GameObject npcTalkSideQuestsButton;
    public Text npcPanelMessage;
    public GameObject questPanel;
    public Text questText;
    public TextMeshProUGUI notesText;
    public Transform mapsTabContainerTransform;
    public bool isNpcPanelOpen = false;
    private bool isInventoryPanelOpen = false;
    /// <summary>
    /// Diary, note and map lists put the newest id first through Insert(0, ...), which ignores
    /// duplicates. On load they are replaced by the lists from the save file, and the quest panel
    /// reads them to build its tabs.
    /// </summary>
    public List<int> foundDiaryEntries = new List<int>();
    public List<int> foundNotes = new List<int>();
    public List<int> pickedUpNotes = new List<int>();
    public List<string> foundMaps = new List<string>();
    public List<string> pickedUpMaps = new List<string>();
    private GameObject levelTitle;
    private GameObject overlayInfoText;
    private Text inventoryGoldAmount;
    private Text inventorySpaceAmount;

    /// <summary>
    /// Set by the first GameManager to run Awake. Any later copy, for example one placed in a scene
    /// loaded afterwards, destroys itself at once, so this always points to the first one created.
    /// </summary>
    public static GameManager instance = null;
    public AudioManager audioManager;
    /// <summary>
    /// Names of floor items already taken in the current level. LoadLevelDataForItemsOnFloor
    /// replaces it with the save file's own list object, so later additions from
    /// ItemOnFloorPickedUp go into that same list. GetPickedUpItemsAtCurrentLevel hands out the
    /// same reference rather than a copy.
    /// </summary>
    private List<string> pickedUpItemsOnFloorAtCurrentLevel = new List<string>();
    public GameObject enemyInfoPanel;
    public Text enemyInfoPanelName;
    public Image enemyInfoPanelHpBar;
    public Text enemyInfoPanelAdditionalInfo;
    
    /// <summary>
    /// Enemy prefabs for random daily-dungeon spawns; each spawn point picks one uniformly. With an
    /// empty list Random.Range(0, 0) returns 0 and indexing element 0 throws.
    /// </summary>
    public List<GameObject> enemiesForDailyDungeon = new List<GameObject>();
    public bool isEnemyInfoPanelActive;
    public BaseEnemy enemyForInfoPanel;
    /// <summary>
    /// The title tweens and the overlay tweens are kept so a new show or hide can Complete the
    /// previous animation first. Completing it runs its OnComplete callback, which deactivates the
    /// object before the new text is set up.
    /// </summary>
    private Tweener levelTilteTween;
    private Tweener levelTilteTween2;
    private Tweener overlayInfoTextTween;
    private Tweener overlayInfoTextTween2;
    private bool isSavingInProgress;
    /// <summary>
    /// True while a scene load started here is pending. The loaded-scene handlers or the
    /// SetPlayerPositionAfterTeleport coroutine clear it. BuyForGemTeleportToBlacksmith refuses to
    /// start while it is set.
    /// </summary>
    public bool isLevelChangingInProgress = false;
    private GameObject settingsPanel;
    public Dropdown dropdownQuality;
    public Dropdown dropdownFpsTarget;
    public Dropdown dropdownFpsDisplay;
    public Dropdown dropdownAudio;
    public Dropdown dropdownHead;
    public Dropdown dropdownSwipeInverted;

    public Dropdown dropdownLanguage;
    public FPSDisplay fpsDisplay;
    /// <summary>
    /// Mirrors the "headMovement" PlayerPrefs value, a dropdown index where 0 is the default. Only
    /// ChangeHeadMovement and Awake write it.
    /// </summary>
    public int headMovement = 0;

    public GameObject buttonSkills;
    public GameObject buttonQuest;
    public GameObject buttonInventory;
    public GameObject buttonMenu;
    public Transform inventoryBg;
    public Transform inventoryPanelInventoryContainer;
    public bool isStorageChestAdditionalSpaceQuest1Completed = false;
    public GameObject scrollsTab;
    public GameObject artifactsTab;
    public GameObject notesTab;
    public GameObject mapsTab;
    public GameObject iapTab;
    public GameObject dailyDungeonsTab;
    public GameObject proceduralDungeonsTab;
    private GameObject artifactImage1;
    private GameObject artifactImage2;
    private GameObject artifactImage3;
    private Text artifactDescriptionText;
    private GameObject overlayInfoWithBg;
    private TextMeshProUGUI overlayInfoTextWithBgText;
    private GameObject betaEndOverlay;

    // blacksmith stuff
    public BaseNpc openedNpc;
    public Blacksmith npcBlacksmith;
    public GuardAtLevel3 npcGuardAtLevel3;
    public GuardAtLevel1 npcGuardAtLevel1;
    public GuardAtLevel9 npcGuardAtLevel9;
    public LuckyChestVendor luckyChestVendor;
    public ArtifactManager artifactManager;
    public Image hero1AvatarImage;
    public Image hero2AvatarImage;
    public Image hero1AvatarImageAbility;
    public Image hero2AvatarImageAbility;
    public GameObject abilityPanel;
    public GameObject abilitySlotsLeft;
    public GameObject abilitySlotsRight;
    public Text abilityPanelPointsText;
    /// <summary>
    /// Restored from the save file on load and kept in the save data.
    /// </summary>
    public int blacksmithInventoryLastState = -1;
    /// <summary>
    /// Shared restock flag for both traders, described in SetupNpcInventory. It starts true so the
    /// first trader opened in a session always builds fresh stock.
    /// </summary>
    public bool resetBlacksmithInventory = true;
    /// <summary>
    /// The trader whose goods are currently in npcInventoryManager. It lets SetupNpcInventory tell
    /// whether the shared trade inventory holds the other trader's stock.
    /// </summary>
    private BaseNpc npcInventoryStockedFor;
    public GameObject compassGo;
    public GameObject mapsTabElementPrefabGo;
    public GameObject mapsTabOverlayGo;
    public Image mapsTabOverlayMapImage;
    public List<Sprite> levelMapSprites = new List<Sprite>();

    /// <summary>
    /// Gem balance copied from the permanent save when a game loads. RemoveGems subtracts without a
    /// lower bound, so callers check the balance first, as BuyForGemTeleportToBlacksmith does with
    /// GetCurrentGemAmount.
    /// </summary>
    public int gemAmount = 0;

    /// <summary>
    /// Dropdown index mirrored from PlayerPrefs "isSwipeInverted"; 0 is the default.
    /// ChangeSwipeInverted keeps the two in step.
    /// </summary>
    public int isSwipeInverted = 0;

    /// <summary>
    /// Called when a hero dies. The game is over only when both heroes report IsDead, so one
    /// surviving hero keeps the run going.
    /// </summary>
    public void PlayerIsDead() {
        if (leftPlayerManager.IsDead() && rightPlayerManager.IsDead()) {
            isGameOver = true;
            HandleGameOver();
        }
    }

    /// <summary>
    /// Logs an analytics event whose name includes the scene, for example "GameOverAtlevel3", with
    /// the party's x and z as a string. It then tweens the party's local Y down to 0.2 over 1.4 s
    /// before opening the game-over panel. The challenge level uses GuiManager's own panel instead.
    /// ResetPlayerPrefab later restores the height to 2.
    /// </summary>
    public void HandleGameOver() {
        string eventName = "GameOverAt" + SceneManager.GetActiveScene().name;
        Dictionary<string, object> parameters = new Dictionary<string, object> { { "position", "x:" + playerPrefab.transform.position.x + " z:" + playerPrefab.transform.position.z } };
        Analytics.CustomEvent(eventName, parameters);
        if (SceneManager.GetActiveScene().name == "level_challenge") {
            playerPrefab.transform.DOLocalMoveY(0.2f, 1.4f)
                .OnComplete(() => {
                    GuiManager.instance.OpenGameOverPanelAtChallengeLevel();
                });
        }
        else {
            playerPrefab.transform.DOLocalMoveY(0.2f, 1.4f)
                .OnComplete(() => {
                    OpenGameOverPanel();
                });
        }
    }

    /// <summary>
    /// Challenge-level retry. It clears the game-over state, revives both heroes, lifts the party
    /// back to its normal height, then ResetChallenge saves and reloads "level_challenge".
    /// </summary>
    public void RespawnAfterChallengeLevelDead() {
        isGameOver = false;
        leftPlayerManager.Respawn();
        rightPlayerManager.Respawn();
        ResetPlayerPrefab();
        ResetChallenge();
    }

    /// <summary>
    /// Both the save and the exit are skipped while a save is in progress or while the party's
    /// GridMovement reports IsMoving. The button therefore does nothing mid-step instead of saving
    /// a position between grid cells.
    /// </summary>
    public void SaveAndExit() {
        audioManager.UiCommonClick();
        if (!isSavingInProgress && !GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().IsMoving) {
            SaveManager.Save(this);
            ExitToMainMenu();
        }
    }

    /// <summary>
    /// The handler is subscribed before LoadScene, so it is already in place when the current scene
    /// unloads.
    /// </summary>
    public void ExitToMainMenu() {
        SceneManager.sceneUnloaded += SceneUnloadedBeforeMainMenu;
        SceneManager.LoadScene("mainMenu");
    }

    /// <summary>
    /// Unsubscribes itself first so it runs only once. It then destroys this GameManager, which
    /// DontDestroyOnLoad would otherwise keep in the menu, along with the objects named Canvas and
    /// PlayerPrefab. It resets Time.timeScale because the exit may have come from a paused panel.
    /// </summary>
    public void SceneUnloadedBeforeMainMenu(UnityEngine.SceneManagement.Scene scene) {
        SceneManager.sceneUnloaded -= SceneUnloadedBeforeMainMenu;
        Destroy(GameObject.Find("Canvas"));
        Destroy(GameObject.Find("GameManager"));
        Destroy(GameObject.Find("PlayerPrefab"));
        Time.timeScale = 1;
    }

    public void DestroyCanvas() {
        Destroy(GameObject.Find("Canvas"));
    }

    /// <summary>
    /// Requires openedNpc to be set by the caller. TalkBegins runs before the first row is read.
    /// The Next, Trade and Side-quest buttons are shown only when the NPC has another row, can
    /// trade or has side quests. The panel is placed at y = -250 and slid up to y = -20 over 0.3 s.
    /// </summary>
    public void OpenNpcTalkPanel() {
        openedNpc.TalkBegins();
        npcTalkPanelText.text = openedNpc.GetCurrentTalkRow();
        if (openedNpc.HasNextRow()) {
            npcTalkPanelNextButton.SetActive(true);
        }
        else {
            npcTalkPanelNextButton.SetActive(false);
        }
        if (openedNpc.canTrade) {
            npcTalkTradeButton.SetActive(true);
        }
        else {
            npcTalkTradeButton.SetActive(false);
        }
        if (openedNpc.HaveSideQuests()) {
            npcTalkSideQuestsButton.SetActive(true);
        }
        else {
            npcTalkSideQuestsButton.SetActive(false);
        }
        npcTalkPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -250f);
        npcTalkPanel.SetActive(true);
        npcTalkPanel.GetComponent<RectTransform>().DOAnchorPosY(-20f, 0.3f);
    }

    public void CloseNpcTalkPanel() {
        npcTalkPanel.SetActive(false);
    }

    /// <summary>
    /// The text fades out over 0.2 s. The row is swapped only in the fade's completion callback, so
    /// the old row is never seen at full opacity with new text. The Next button is re-evaluated
    /// from HasNextRow at the same time.
    /// </summary>
    public void NpcTalkPanelNextRow() {
        npcTalkPanelText.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(() => {
            npcTalkPanelText.text = openedNpc.GetCurrentTalkRow();
            if (openedNpc.HasNextRow()) {
                npcTalkPanelNextButton.SetActive(true);
            }
            else {
                npcTalkPanelNextButton.SetActive(false);
            }
            npcTalkPanelText.GetComponent<CanvasGroup>().DOFade(1, 0.2f);
        });
    }

    public void NpcSideQuestsCollectReward() {
    }

    /// <summary>
    /// The blacksmith also records diary entry 2, which DiaryEntryFound ignores if it is already
    /// known, and each trader sets its own localized title. The shared inventory background is
    /// reparented from the inventory panel into the NPC panel's container; CloseNpcPanel moves it
    /// back. The fade-in runs on scaled time, so it only progresses while the game is not paused.
    /// </summary>
    public void OpenNpcPanel() {
        if (openedNpc == npcBlacksmith) {
            DiaryEntryFound(2);
            GuiManager.instance.npcTradePanelNpcName.text = LocalizationManager.GetTranslation("UI/Kikdrad Greyflayer The blacksmith");
        }
        else if (openedNpc == luckyChestVendor) {
            GuiManager.instance.npcTradePanelNpcName.text = LocalizationManager.GetTranslation("UI/Kizmuri Greyflayer");
        }

        SetupNpcInventory();
        CloseNpcTalkPanel();
        mainCamera.enabled = false;
        isNpcPanelOpen = true;
        npcPanel.SetActive(true);
        inventoryManager.UpdateInventory();
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.npcPanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        npcPanel.GetComponent<CanvasGroup>().alpha = 0f;
        npcPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        npcPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    /// <summary>
    /// The camera and the open flag change at once, but the panel is parked at x = -1280 and the
    /// inventory background is returned to the inventory panel only after the 0.3 s fade-out. Each
    /// trader model found in the scene by name is switched from its Talk animation back to Work.
    /// </summary>
    public void CloseNpcPanel() {
        GuiManager.instance.HideItemInfo();
        mainCamera.enabled = true;
        isNpcPanelOpen = false;
        npcPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            npcPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280f, 0f);
            GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
            GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
            npcPanel.SetActive(false);
        });
        inventoryManager.ClearDraggableItem();
        if (GameObject.Find("BlacksmithWithHammer") != null) {
            Animator animator = GameObject.Find("BlacksmithWithHammer").GetComponent<Animator>();
            animator.SetBool("Talk", false);
            animator.SetBool("Work", true);            
        }
        if (GameObject.Find("LuckyChestVendorNPC") != null) {
            Animator animator = GameObject.Find("LuckyChestVendorNPC").GetComponent<Animator>();
            animator.SetBool("Talk", false);
            animator.SetBool("Work", true);            
        }
    }

    /// <summary>
    /// The panel is made transparent, centred, then faded in over 0.3 s. Closing fades it out and
    /// parks it at x = -1280 without deactivating it.
    /// </summary>
    public void OpenBlacksmithPanel() {
        blacksmithPanel.GetComponent<CanvasGroup>().alpha = 0f;
        blacksmithPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        blacksmithPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    public void CloseBlacksmithPanel() {
        blacksmithPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            blacksmithPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280f, 0f);
        });
    }

    /// <summary>
    /// Looks up the current scene's level entry and marks its teleport as unlocked. The chat notice
    /// appears only the first time, because later calls find the flag already set. A scene with no
    /// level entry makes GetLevelById's result null here.
    /// </summary>
    public void TeleportActivated() {
        Level level = levelManager.GetLevelById(SceneManager.GetActiveScene().name);
        if (!level.levelData.isTeleportUnlocked) {
            AddChatLine(LocalizationManager.GetTranslation("Level/" + level.id) + " " + LocalizationManager.GetTranslation("Dynamic/teleport Unlocked!"));
            level.levelData.isTeleportUnlocked = true;
        }
    }

    /// <summary>
    /// The current level is unlocked before the list is rebuilt, so it appears as the current
    /// location rather than as locked. Time is paused only in the fade's OnComplete: the fade runs
    /// on scaled time and would not advance if timeScale were already 0.
    /// </summary>
    public void OpenTeleportPanel() {
        TeleportActivated();
        RefreshTeleportPanel();
        teleportPanel.SetActive(true);
        teleportPanel.GetComponent<CanvasGroup>().alpha = 0f;
        teleportPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        teleportPanel.GetComponent<CanvasGroup>().DOFade(1, 0.5f).OnComplete(() => {
            Time.timeScale = 0;
        });
    }

    /// <summary>
    /// Time is unpaused before the fade-out starts, because that tween also runs on scaled time and
    /// would stall at timeScale 0.
    /// </summary>
    public void CloseTeleportPanel() {
        audioManager.UiCommonClick();
        Time.timeScale = 1;
        teleportPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            teleportPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280f, 0f);
            teleportPanel.SetActive(false);
        });
    }

    public void OpenGameOverPanel() {
        gameOverPanel.SetActive(true);
        gameOverPanel.GetComponent<CanvasGroup>().alpha = 1f;
        gameOverPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    public void CloseGameOverPanel() {
        gameOverPanel.SetActive(false);
    }

    /// <summary>
    /// Pauses both time and audio. The fade-in uses SetUpdate(true) so it runs on unscaled time
    /// while timeScale is 0.
    /// </summary>
    public void OpenMainMenuPanel() {
        audioManager.UiCommonClick();
        mainMenuPanel.SetActive(true);
        Time.timeScale = 0f;
        AudioListener.pause = true;
        mainMenuPanel.GetComponent<CanvasGroup>().alpha = 0f;
        mainMenuPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        mainMenuPanel.GetComponent<CanvasGroup>().DOFade(1, 0.2f).SetUpdate(true);
    }

    /// <summary>
    /// Audio resumes only when the saved "audio" setting is 0, the "on" value in ChangeAudio, so a
    /// muted player stays muted after the menu closes. timeScale is restored before the fade-out,
    /// which runs on scaled time, and MainMenuPanelFadedOut then parks the panel at x = 1280 and
    /// deactivates it.
    /// </summary>
    public void CloseMainMenuPanel() {
        Time.timeScale = 1f;
        if (PlayerPrefs.GetInt("audio", 0) == 0) {
            AudioListener.pause = false;
        }
        audioManager.UiCommonClick();
        mainMenuPanel.GetComponent<CanvasGroup>().DOFade(0, 0.2f).OnComplete(MainMenuPanelFadedOut);
    }

    public void MainMenuPanelFadedOut() {
        mainMenuPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1280f, 0f);
        mainMenuPanel.SetActive(false);
    }

    /// <summary>
    /// Sends two analytics events, for example "LevelChanged" with name "level4" and
    /// "GoldAmountAtlevel4" with the current gold. "level12" opens the BetaEndOverlay popup and
    /// loads nothing. Otherwise the steps are: set the flag, hide the enemy and talk panels,
    /// remember the spawn name, subscribe the handler, show the loading text, save, and load.
    /// Saving before LoadScene writes the state of the level being left.
    /// </summary>
    public void LevelChangeFromPlayerMovement(string level, string startingPoint) {
        string eventName = "LevelChanged";
        Dictionary<string, object> parameters = new Dictionary<string, object> { { "name", level } };
        Analytics.CustomEvent(eventName, parameters);

        string eventName2 = "GoldAmountAt" + level;
        Dictionary<string, object> parameters2 = new Dictionary<string, object>
        {
            { "goldAmount", inventoryManager.inventory.goldAmount }
        };
        Analytics.CustomEvent(eventName2, parameters2);

        if (level == "level12") {
            Analytics.CustomEvent("BetaEndPopupShow");
            OpenBetaEndPopup();
        }
        else {
            isLevelChangingInProgress = true;
            enemyInfoPanel.SetActive(false);
            CloseNpcTalkPanel();
            startingPointForLoadedLevel = startingPoint;
            SceneManager.sceneLoaded += SceneLoadedAfterLevelChangeFromPlayerMovement;
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SaveManager.Save(this);
            SceneManager.LoadScene(level);
        }
    }

    /// <summary>
    /// Saves before the load, then hands the rest to SceneLoadedForDailyDungeon, which spawns the
    /// dungeon's enemies and sets up its route.
    /// </summary>
    public void StartDailyDungeon(string level) {
        isLevelChangingInProgress = true;
        SaveManager.Save(this);
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        SceneManager.sceneLoaded += SceneLoadedForDailyDungeon;
        SceneManager.LoadScene(level);
    }

    /// <summary>
    /// Only x and z come from "LevelStartPoint"; the party keeps its current height. Facing is
    /// taken from the start point's yaw rounded to a whole degree, so 89.7 maps to EAST, while a
    /// yaw such as 45 matches no case and leaves facing unchanged. The Forward and Back buttons'
    /// _pressed flags are cleared so a hold from before the load does not keep the party moving.
    /// </summary>
    private void SceneLoadedForDailyDungeon(Scene scene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedForDailyDungeon;
        AudioManager.instance.PlayAmbientMusicForDailyDunegon1();
        GameObject startPoint = GameObject.Find("LevelStartPoint");
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        GridMovement pm = playerPrefab.transform.GetComponent<GridMovement>();
        if (Math.Round(startPoint.transform.eulerAngles.y) == 0) { pm.SetFacing(Facing.NORTH); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 90) { pm.SetFacing(Facing.EAST); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 180) { pm.SetFacing(Facing.SOUTH); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 270) { pm.SetFacing(Facing.WEST); }
        GameObject.Find("Forward").GetComponent<UiButtons>()._pressed = false;
        GameObject.Find("Back").GetComponent<UiButtons>()._pressed = false;
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        // The coroutine repeats the placement one frame later and then clears
        // isLevelChangingInProgress.
        StartCoroutine("SetPlayerPositionAfterTeleport", startPoint);
        SetCompass();

        enemyInfoPanel.SetActive(false);
        pm.ClearColliders();
        ResetVariablesAfterLevelChange();
        
        Transform enemiesParent = GameObject.Find("Enemies").transform;
        // The route is drawn before spawning, so the spawn points, reward door, route door and
        // chests all belong to the same route.
        int route = dailyDungeonManager.GetRandomRoute();
        // With random spawning, each child of "EnemySpawnPointsRoute{n}" is a spawn point and that
        // child's own children become the enemy's patrol points in hierarchy order. The
        // NavMeshAgent is disabled while the transform is moved and re-enabled afterwards, so the
        // agent starts from the spawn point rather than from where the prefab was instantiated.
        if (dailyDungeonManager.startedDungeon.isRandomSpawn) {
            List<BaseEnemy> bes = new List<BaseEnemy>();
            foreach (Transform spawnPoint in GameObject.Find("EnemySpawnPointsRoute" + route).transform) {
                List<Transform> patrolPoints = new List<Transform>(0);
                foreach (Transform patrolPoint in spawnPoint) {
                    patrolPoints.Add(patrolPoint);
                }
                GameObject spawnedEnemy = Instantiate(enemiesForDailyDungeon[UnityEngine.Random.Range(0, enemiesForDailyDungeon.Count)], enemiesParent);
                spawnedEnemy.GetComponent<NavMeshAgent>().enabled = false;
                spawnedEnemy.transform.position = spawnPoint.transform.position;
                spawnedEnemy.GetComponent<BaseEnemy>().patrolPoints = patrolPoints.ToArray();
                spawnedEnemy.GetComponent<NavMeshAgent>().enabled = true;
                spawnedEnemy.GetComponent<BaseEnemy>().SetForDailyDungeon();
                bes.Add(spawnedEnemy.GetComponent<BaseEnemy>());
            }
            // The reward door of the chosen route receives every spawned enemy.
            GameObject.Find("RewardDoorRoute" + route).GetComponent<Door>().AddEnemies(bes);
        }
        else {
            // Without random spawning, only the scene's "EnemyRound1" object is configured for the
            // dungeon.
            GameObject.Find("EnemyRound1").GetComponent<BaseEnemy>().SetForDailyDungeon();                
        }
        // Routes 1 to 3 are matched explicitly and any other route value uses the route 4 objects.
        // Each branch makes that route's door open on click and gives both of its reward chests
        // the started dungeon's loot level.
        if (route == 1) {
            GameObject.Find("Route1Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute1a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute1b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else if (route == 2) {
            GameObject.Find("Route2Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute2a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute2b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else if (route == 3) {
            GameObject.Find("Route3Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute3a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute3b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        else {
            GameObject.Find("Route4Door").GetComponent<Door>().openType = Door.OpenType.CLICK;
            GameObject.Find("RewardChestRoute4a").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
            GameObject.Find("RewardChestRoute4b").GetComponent<Chest>().dropLevel = dailyDungeonManager.GetStartedDungeonLootLevel();
        }
        
        // The minimap is generated only after the enemies and doors above are in place.
        MinimapManager.instance.GenerateMap();
        AudioManager.instance.PlayLocalTeleport();
    }

    public void LoadLastSave() {
        SaveManager.Load();
    }

    /// <summary>
    /// Killed enemies are looked up by name under the "Enemies" root, flagged dead and deactivated.
    /// Saved positions are then applied from the "x", "y" and "z" keys. Names with no matching
    /// child are ignored. Because deactivated enemies are still children of the root, a killed
    /// enemy that also has a saved location is moved while inactive.
    /// </summary>
    private void LoadLevelDataForEnemies(SaveFile saveFile) {
        if (saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            foreach (string k in saveFile.levelData[SceneManager.GetActiveScene().name].killedEnemies) {
                Transform enemy = GameObject.Find("Enemies").transform.Find(k);
                if (enemy) {
                    enemy.GetComponent<BaseEnemy>().isDead = true;
                    enemy.gameObject.SetActive(false);
                }
            }

            foreach (KeyValuePair<string, Dictionary<string, float>> entry in saveFile.levelData[SceneManager.GetActiveScene().name].enemyLocations) {
                Transform enemy = GameObject.Find("Enemies").transform.Find(entry.Key);
                if (enemy) {
                    enemy.transform.position = new Vector3(entry.Value["x"], entry.Value["y"], entry.Value["z"]);
                }
            }
        }
    }

    /// <summary>
    /// Only entries whose data has isOpened set are switched to the broken state. A scene without a
    /// "Breakables" root skips the whole step.
    /// </summary>
    public void LoadLevelDataForBreakables(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        GameObject breakables = GameObject.Find("Breakables");
        if (breakables != null) {
            foreach (KeyValuePair<string, Breakable.BreakableData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].breakables) {
                Transform breakableInScene = breakables.transform.Find(entry.Key);
                if (breakableInScene) {
                    Breakable br = breakableInScene.GetComponent<Breakable>();
                    if (br && entry.Value.isOpened) {
                        br.SetToBreaked();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Besides wells, this restores collectible ingredients, praying altars, click altars and
    /// summoning statues. Each dictionary from the save is null-checked on its own, so a missing
    /// one skips only that group. The other groups are matched by GameObject name through
    /// FindObjectsOfType, which returns only active objects, so names must be unique within a
    /// level.
    /// </summary>
    public void LoadLevelDataForWells(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        
        GameObject wells = GameObject.Find("Wells");
        if (wells != null) {
            Dictionary<string, Well.WellData> wells2 = saveFile.levelData[SceneManager.GetActiveScene().name].wells;
            if (wells2 != null) {
                foreach (KeyValuePair<string, Well.WellData> entry in wells2) {
                    Transform wellInScene = wells.transform.Find(entry.Key);
                    if (wellInScene) {
                        Well well = wellInScene.GetComponent<Well>();
                        if (well) {
                            well.wellData = entry.Value;
                            well.UpdateStateInstantly();
                        }
                    }
                }
            }
        }

        Dictionary<string, CollectibleIngredient.CollectibleIngredientData> ce = saveFile.levelData[SceneManager.GetActiveScene().name].collectibleIngredients;
        if (ce != null) {
            foreach (CollectibleIngredient ci in FindObjectsOfType(typeof(CollectibleIngredient)) as CollectibleIngredient[]) {
                if (ce.ContainsKey(ci.gameObject.name)) {
                    ci.UpdateStateAfterLoad(ce[ci.gameObject.name]);
                }
            }
        }

        Dictionary<string, PrayingAltar.PrayingAltarData> pe = saveFile.levelData[SceneManager.GetActiveScene().name].prayingAltars;
        if (pe != null) {
            foreach (PrayingAltar pa in FindObjectsOfType(typeof(PrayingAltar)) as PrayingAltar[]) {
                if (pe.ContainsKey(pa.gameObject.name)) {
                    pa.UpdateStateAfterLoad(pe[pa.gameObject.name]);
                }
            }
        }

        Dictionary<string, ClickAltar.ClickAltarData> ce2 = saveFile.levelData[SceneManager.GetActiveScene().name].clickAltars;
        if (ce2 != null) {
            foreach (ClickAltar ca in FindObjectsOfType(typeof(ClickAltar)) as ClickAltar[]) {
                if (ce2.ContainsKey(ca.gameObject.name)) {
                    ca.UpdateStateAfterLoad(ce2[ca.gameObject.name]);
                }
            }
        }
        
        Dictionary<string, SummoningStatue.SummoningStatueData> se = saveFile.levelData[SceneManager.GetActiveScene().name].summoningStatues;
        if (se != null) {
            foreach (SummoningStatue ss in FindObjectsOfType(typeof(SummoningStatue)) as SummoningStatue[]) {
                if (se.ContainsKey(ss.gameObject.name)) {
                    ss.UpdateStateAfterLoad(se[ss.gameObject.name]);
                }
            }
        }
    }

    /// <summary>
    /// Locks are matched by GameObject name among the active SkullGemLock objects. A level entry
    /// with a null lock dictionary returns early.
    /// </summary>
    public void LoadLevelDataForSkullGemLock(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        
        Dictionary<string, SkullGemLock.SkullGemLockData> sg = saveFile.levelData[SceneManager.GetActiveScene().name].skullGemLocks;
        if (sg == null) return;
        foreach (SkullGemLock lock2 in FindObjectsOfType(typeof(SkullGemLock)) as SkullGemLock[]) {
            if (sg.ContainsKey(lock2.gameObject.name)) {
                lock2.UpdateStateAfterLoad(sg[lock2.gameObject.name]);
            }
        }
    }

    /// <summary>
    /// Unlike breakables, stands are found by name anywhere in the scene with GameObject.Find, and
    /// only picked-up stands change state.
    /// </summary>
    public void LoadLevelDataForSkillStands(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;

        foreach (KeyValuePair<string, SkillStand.SkillStandData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].skillStands) {
            GameObject binder = GameObject.Find(entry.Key);
            if (binder) {
                SkillStand ss = binder.GetComponent<SkillStand>();
                if (ss && entry.Value.isPickedUp) {
                    ss.SetPickedUpState();
                }
            }
        }        
    }
    
    /// <summary>
    /// Secret doors are restored anywhere in the scene. Regular doors and door levers are restored
    /// only when a "Doors" root object exists. A lever position of 0 means up and any other value
    /// means down. Trap levers are set to active or inactive from their saved flag, and breakable
    /// wood walls receive their whole saved data.
    /// </summary>
    public void LoadLevelDataForDoors(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        
        foreach (KeyValuePair<string, SecretDoor.SecretDoorData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].secretDoors) {
            GameObject door = GameObject.Find(entry.Key);
            if (door) {
                SecretDoor dr = door.GetComponent<SecretDoor>();
                if (dr && entry.Value.isOpened) {
                    dr.SetToOpenedState();
                }
            }
        }

        if (GameObject.Find("Doors") != null) {
            foreach (KeyValuePair<string, Door.DoorData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].doors) {
                GameObject door = GameObject.Find(entry.Key);
                if (door) {
                    Door dr = door.GetComponent<Door>();
                    if (dr && entry.Value.isOpened) {
                        dr.SetToOpenedState();
                    }
                }
            }
            
            foreach (KeyValuePair<string, DoorLever.DoorLeverData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].doorLevers) {
                GameObject door = GameObject.Find(entry.Key);
                if (door) {
                    DoorLever drl = door.GetComponent<DoorLever>();
                    if (drl) {
                        if (entry.Value.position == 0) {
                            drl.SetToUp();
                        }
                        else {
                            drl.SetToDown();
                        }
                    }
                }
            }
        }

        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        
        if (saveFile.levelData[SceneManager.GetActiveScene().name].trapLevers != null) {
            foreach (KeyValuePair<string, TrapLever.TrapLeverData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].trapLevers) {
                GameObject lever = GameObject.Find(entry.Key);
                if (lever) {
                    TrapLever tl = lever.GetComponent<TrapLever>();
                    if (tl) {
                        if (entry.Value.isActive) {
                            tl.SetToActive();
                        }
                        else {
                            tl.SetToInactive();
                        }
                    }
                }
            }
        }

        if (saveFile.levelData[SceneManager.GetActiveScene().name].breakableWoodWalls != null) {
            foreach (KeyValuePair<string, BreakableWoodWall.BreakableWoodWallData> entry in saveFile.levelData[SceneManager.GetActiveScene().name].breakableWoodWalls) {
                GameObject woodWallGo = GameObject.Find(entry.Key);
                if (woodWallGo) {
                    BreakableWoodWall bww = woodWallGo.GetComponent<BreakableWoodWall>();
                    if (bww) {
                        bww.SetStateFromSave(entry.Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Map scrolls on the floor are destroyed when their id appears in either the found or the
    /// picked-up list. Those lists are not per level, but the early return means nothing is removed
    /// in a level that has no saved entry yet.
    /// </summary>
    public void LoadLevelDataForMaps(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;

        if (saveFile.foundMaps != null) {
            foreach (ScrollOnTheFloorMap ci in FindObjectsOfType(typeof(ScrollOnTheFloorMap)) as ScrollOnTheFloorMap[]) {
                if (saveFile.foundMaps.Contains(ci.mapId)) {
                    Destroy(ci.gameObject);
                }
            }
        }
        if (saveFile.pickedUpMaps != null) {
            foreach (ScrollOnTheFloorMap ci in FindObjectsOfType(typeof(ScrollOnTheFloorMap)) as ScrollOnTheFloorMap[]) {
                if (saveFile.pickedUpMaps.Contains(ci.mapId)) {
                    Destroy(ci.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Works the same way as the map version, matching ScrollOnTheFloor objects by noteId against
    /// the found and picked-up note lists.
    /// </summary>
    public void LoadLevelDataForNotes(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;

        if (saveFile.foundNotes != null) {
            foreach (ScrollOnTheFloor ci in FindObjectsOfType(typeof(ScrollOnTheFloor)) as ScrollOnTheFloor[]) {
                if (saveFile.foundNotes.Contains(ci.noteId)) {
                    Destroy(ci.gameObject);
                }
            }
        }
        if (saveFile.pickedUpNotes != null) {
            foreach (ScrollOnTheFloor ci in FindObjectsOfType(typeof(ScrollOnTheFloor)) as ScrollOnTheFloor[]) {
                if (saveFile.pickedUpNotes.Contains(ci.noteId)) {
                    Destroy(ci.gameObject);
                }
            }
        }
    }
    
    /// <summary>
    /// Works the same way again for forge recipes lying on the floor, matched by recipeId.
    /// </summary>
    public void LoadLevelDataForRecipes(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;

        if (saveFile.foundRecipes != null) {
            foreach (MagicForgeRecipeOnFloor recipeOnFloor in FindObjectsOfType(typeof(MagicForgeRecipeOnFloor)) as MagicForgeRecipeOnFloor[]) {
                if (saveFile.foundRecipes.Contains(recipeOnFloor.recipeId)) {
                    Destroy(recipeOnFloor.gameObject);
                }
            }
        }
        if (saveFile.pickedUpRecipes != null) {
            foreach (MagicForgeRecipeOnFloor recipeOnFloor in FindObjectsOfType(typeof(MagicForgeRecipeOnFloor)) as MagicForgeRecipeOnFloor[]) {
                if (saveFile.pickedUpRecipes.Contains(recipeOnFloor.recipeId)) {
                    Destroy(recipeOnFloor.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// The list is cleared before the early return, so a level without saved data starts with no
    /// picked-up names. Otherwise the saved list is adopted, and every named floor item still in
    /// the scene is destroyed.
    /// </summary>
    public void LoadLevelDataForItemsOnFloor(SaveFile saveFile) {
        pickedUpItemsOnFloorAtCurrentLevel.Clear();
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        pickedUpItemsOnFloorAtCurrentLevel = saveFile.levelData[SceneManager.GetActiveScene().name].pickedUpItemsOnFloor;
        foreach (string itemName in pickedUpItemsOnFloorAtCurrentLevel) {
            GameObject itemOnFloorName = GameObject.Find(itemName);
            if (itemOnFloorName) {
                Destroy(itemOnFloorName.gameObject);
            }
        }
    }
    
    /// <summary>
    /// Each opened chest is flagged and jumps straight to its opened animation state. Ids with no
    /// matching object are skipped.
    /// </summary>
    public void LoadLevelDataForChests(SaveFile saveFile) {
        if (saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) {
            foreach (string chestId in saveFile.levelData[SceneManager.GetActiveScene().name].openedChests) {
                GameObject chest = GameObject.Find(chestId);
                if (chest) {
                    chest.GetComponent<Chest>().isOpened = true;
                    chest.GetComponent<Chest>().SetOpenedAnimationState();
                }
            }
        }
    }

    /// <summary>
    /// Only artifact ids 1 to 3 have images. A found artifact's image is set to opaque white;
    /// unfound ones keep whatever colour the scene gave them.
    /// </summary>
    private void InitArtifacts() {
        if (artifactManager.IsArtifactFound(1)) {
            artifactImage1.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        if (artifactManager.IsArtifactFound(2)) {
            artifactImage2.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        if (artifactManager.IsArtifactFound(3)) {
            artifactImage3.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
    }
    
    /// <summary>
    /// Full restore after loading a save from the main menu. It does nothing while the menu scene
    /// itself is active.
    /// </summary>
    public void LoadLevelDatasAfterMainMenu(SaveFile saveFile) {
        if (SceneManager.GetActiveScene().name == "mainMenu") {
            return;
        }

        // When a save has only the item list, the dictionary is rebuilt with keys in list order
        // from 0; three items become keys 0, 1 and 2. The storage inventory gets the same
        // treatment only if it exists.
        if (saveFile.inventory.itemsDictionary == null) {
            saveFile.inventory.itemsDictionary = new Dictionary<int, Item>();
            int itemId = 0;
            foreach (Item item in saveFile.inventory.items) {
                saveFile.inventory.itemsDictionary.Add(itemId, item);
                itemId++;
            }
        }
        if (saveFile.storageInventory != null && saveFile.storageInventory.itemsDictionary == null) {
            saveFile.storageInventory.itemsDictionary = new Dictionary<int, Item>();
            int itemIdStorage = 0;
            foreach (Item item in saveFile.storageInventory.items) {
                saveFile.storageInventory.itemsDictionary.Add(itemIdStorage, item);
                itemIdStorage++;
            }
        }
        
        AudioManager.instance.PlayAmbientMusic();
        
        // The flag stays set while world state is restored and is cleared once the party has been
        // placed.
        isLevelChangingInProgress = true;
        LoadLevelDataForEnemies(saveFile);
        LoadLevelDataForChests(saveFile);
        LoadLevelDataForItemsOnFloor(saveFile);
        LoadLevelDataForDoors(saveFile);
        LoadLevelDataForBreakables(saveFile);
        LoadLevelDataForWells(saveFile);
        LoadLevelDataForSkullGemLock(saveFile);
        LoadLevelDataForSkillStands(saveFile);
        artifactManager.foundArtifacts = saveFile.foundArtifacts;
        InitArtifacts();
        
        npcBlacksmith.npcData = saveFile.npcDataBlacksmith;
        npcGuardAtLevel3.npcData = saveFile.npcGuardAtLevel3;
        npcGuardAtLevel1.npcData = saveFile.npcGuardAtLevel1;
        npcGuardAtLevel9.npcData = saveFile.npcGuardAtLevel9;
        luckyChestVendor.npcData = saveFile.luckyChestVendor;
        
        ShowLevelTitle();
        // After FinishMovingImmediately, the saved rotation is snapped to the nearest cardinal
        // yaw. A rounded yaw of 0, 90, 180 or 270 sets both an exact rotation and the matching
        // facing. Any other yaw keeps the facing that SetFacing applied from the save.
        playerPrefab.transform.position = new Vector3(saveFile.playerPositionX, saveFile.playerPositionY, saveFile.playerPositionZ);
        playerPrefab.GetComponent<GridMovement>().SetFacing(saveFile.playerFacing);
        playerPrefab.transform.rotation = Quaternion.Euler(saveFile.playerRotationX, saveFile.playerRotationY, saveFile.playerRotationZ);
        GridMovement playerMovement = playerPrefab.GetComponent<GridMovement>();
        playerMovement.FinishMovingImmediately();
        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 0) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            playerMovement.SetFacing(Facing.NORTH);
        }
        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 90) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            playerMovement.SetFacing(Facing.EAST);
        }
        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 180) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            playerMovement.SetFacing(Facing.SOUTH);
        }
        if (Math.Round(playerPrefab.transform.eulerAngles.y) == 270) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
            playerMovement.SetFacing(Facing.WEST);
        }
        
        isLevelChangingInProgress = false;
        SetCrashlyticsValues();
        foundDiaryEntries = saveFile.foundDiaryEntries;
        
        // Notes, maps and recipes keep their current lists when the save holds null for them. Each
        // LoadLevelDataFor call runs after its list is adopted.
        if (saveFile.foundNotes != null) {
            foundNotes = saveFile.foundNotes;
        }
        if (saveFile.pickedUpNotes != null) {
            pickedUpNotes = saveFile.pickedUpNotes;
        }
        LoadLevelDataForNotes(saveFile);
        
        if (saveFile.foundMaps != null) {
            foundMaps = saveFile.foundMaps;
        }
        if (saveFile.pickedUpMaps != null) {
            pickedUpMaps = saveFile.pickedUpMaps;
        }
        LoadLevelDataForMaps(saveFile);
        
        if (saveFile.foundRecipes != null) {
            MagicForgeManager.instance.foundRecipes = saveFile.foundRecipes;
        }
        if (saveFile.pickedUpRecipes != null) {
            MagicForgeManager.instance.pickedUpRecipes = saveFile.pickedUpRecipes;
        }
        LoadLevelDataForRecipes(saveFile);

        dailyDungeonManager.LoadDataFromSave(saveFile.dailyDungeons);
        
        inventoryManager.SetInventoryAfterLoadGame(saveFile.inventory);
        if (saveFile.storageInventory != null) {
            StorageChestManager.instance.SetInventoryAfterLoadGame(saveFile.storageInventory);    
        }
        
        inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateInventoryCurrencyText();
        characterSheetManager.itemsLeftPlayer = saveFile.itemsLeftPlayer;
        characterSheetManager.itemsRightPlayer = saveFile.itemsRightPlayer;
        characterSheetManager.UpdateItemImagesToAtlas();

        // stats
        leftPlayerManager.stat.UpdateFromSave(saveFile.leftPlayerStat);
        // Saved base stats are applied before the equipped items' modifiers, so the modifiers
        // build on the restored values. Names, sheet and bars are refreshed afterwards.
        rightPlayerManager.stat.UpdateFromSave(saveFile.rightPlayerStat);
        leftPlayerManager.stat.ApplyItemModifiers(characterSheetManager.itemsLeftPlayer);
        rightPlayerManager.stat.ApplyItemModifiers(characterSheetManager.itemsRightPlayer);
        
        leftPlayerManager.AfterLoad();
        rightPlayerManager.AfterLoad();
        UpdateAvatars();
        characterSheetManager.UpdatePlayerNames();
        characterSheetManager.UpdateSheet();
        leftPlayerManager.UpdateHealthBar();
        rightPlayerManager.UpdateHealthBar();
        leftPlayerManager.UpdateManaBar();
        rightPlayerManager.UpdateManaBar();

        // skills
        skillManager.foundSkills = saveFile.foundSkills;
        // For each of the eight slots on each side, a saved skill id is resolved to a Skill and
        // its saved cooldown is applied. The cooldown dictionary must hold every key that the
        // position dictionary holds, or the lookup throws. A slot with no saved id is set to null
        // and its button is refreshed empty.
        for (int i = 1; i <= 8; i++) {
            if (saveFile.leftPlayerSkillPositions.ContainsKey(i)) {
                leftPlayerSkillSlots[i] = skillManager.GetSkillById(saveFile.leftPlayerSkillPositions[i]);
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetCooldown(saveFile.leftPlayerSkillCooldowns[i]);
            }
            else {
                leftPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
            }

            if (saveFile.rightPlayerSkillPositions.ContainsKey(i)) {
                rightPlayerSkillSlots[i] = skillManager.GetSkillById(saveFile.rightPlayerSkillPositions[i]);
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetCooldown(saveFile.rightPlayerSkillCooldowns[i]);
            }
            else {
                rightPlayerSkillSlots[i] = null;
                GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
            }
        }
        
        // side quests
        sideQuestManager.LoadQuestDataFromSave(saveFile.sideQuests);
        
        // blacksmith stuff
        blacksmithInventoryLastState = saveFile.blacksmithInventoryLastState;
        isStorageChestAdditionalSpaceQuest1Completed = saveFile.isStorageChestAdditionalSpaceQuest1Completed;

        // status effects
        leftPlayerManager.LoadStatusEffects(saveFile.activeStatusEffectsLeftPlayer);
        rightPlayerManager.LoadStatusEffects(saveFile.activeStatusEffectsRightPlayer);

        // Gems, inventory slots and purchases come from the permanent save rather than the per-run
        // save. A storage slot count of 0 is replaced with 15 before it is used. The slot counts
        // are assigned before MigrateOldNotStackableItems runs and before the storage slots are
        // built.
        var p = SaveManager.GetCurrentPermanentSaveFile();
        this.gemAmount = p.gemAmount;
        inventoryManager.inventory.numberOfSlots = p.numberOfSlots;
        if (p.numberOfSlotsForStorage == 0) {
            p.numberOfSlotsForStorage = 15;
        }
        inventoryManager.MigrateOldNotStackableItems();
        StorageChestManager.instance.storage.numberOfSlots = p.numberOfSlotsForStorage;
        StorageChestManager.instance.BuildSlots();
        StorageChestManager.instance.MigrateOldNotStackableItems();
        IAPManager.instance.usedRedeemCodes = p.usedRedeemCodes;
        iapElementManager.UpdateFromSave(p.iapElements);
        ProceduralChallengeManager.instance.isEntranceFound = saveFile.isEntranceFound;
        ProceduralChallengeManager.instance.numberOfAttemptsToday = saveFile.numberOfAttemptsToday;
        ProceduralChallengeManager.instance.attemptsResetAt = saveFile.attemptsResetAt;
        if (saveFile.levelUserData != null) {
            ProceduralChallengeManager.instance.levelUserData = saveFile.levelUserData;
        }
        
        SetCompass();
        
        // If both heroes were saved dead, the game goes straight to RespawnAtBlacksmith, which
        // applies the death penalty and reloads "level1".
        if (leftPlayerManager.IsDead() && rightPlayerManager.IsDead()) {
            RespawnAtBlacksmith();
            return;
        }

        // Daily-dungeon scenes and procedural scenes are never resumed. The game reloads "level1"
        // through the teleport handler instead, and procedural keys are removed first.
        if (dailyDungeonManager.IsDailyDungeonScene(SceneManager.GetActiveScene().name)) {
            isLevelChangingInProgress = true;
            SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
            SceneManager.LoadScene("level1");
            return;
        }

        if (ProceduralChallengeManager.instance.IsProceduralScene(SceneManager.GetActiveScene().name)) {
            isLevelChangingInProgress = true;
            ProceduralChallengeManager.instance.RemoveProceduralKeys();
            SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
            SceneManager.LoadScene("level1");
            return;
        }
        
        // The minimap is generated only when the loaded scene is kept.
        MinimapManager.instance.GenerateMap();
    }

    private void Awake() {
        // A second GameManager removes itself immediately so only one remains. The return keeps it
        // from overwriting instance or re-running the setup below.
        if (instance != null)  {
            DestroyImmediate(gameObject);
            return;
        }
        
        DontDestroyOnLoad(transform.gameObject);  
        instance = this;
        // GameObject.Find returns only active objects. Every panel here is therefore looked up
        // while still active and hidden afterwards, for example settingsPanel, teleportPanel and
        // abilityPanel.
        playerPrefab = GameObject.Find("PlayerPrefab");
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        settingsPanel = GameObject.Find("SettingsPanel");
        
        fpsDisplay = playerPrefab.GetComponent<FPSDisplay>();
        // fpsDisplay must be assigned before ChangeFpsDisplay runs, because that method enables or
        // disables it. The saved default of 1 hides the counter.
        ChangeFpsDisplay(PlayerPrefs.GetInt("fpsDisplay", 1));
        dropdownQuality = GameObject.Find("DropdownQuality").GetComponent<Dropdown>();
        // Each dropdown's value is set from PlayerPrefs before its listener is attached, so
        // setting the initial value does not trigger the Change method. Quality and FPS target are
        // applied explicitly; the other settings only restore the stored field or dropdown value.
        dropdownQuality.value = PlayerPrefs.GetInt("quality", 2);
        ChangeQuality(dropdownQuality.value);
        dropdownQuality.onValueChanged.AddListener(delegate {
            ChangeQuality(dropdownQuality.value);
        });
        ChangeFpsTarget(PlayerPrefs.GetInt("fpsTarget", 0));
        dropdownFpsTarget = GameObject.Find("DropdownFpsTarget").GetComponent<Dropdown>();
        dropdownFpsTarget.value = PlayerPrefs.GetInt("fpsTarget", 0);
        dropdownFpsTarget.onValueChanged.AddListener(delegate {
            ChangeFpsTarget(dropdownFpsTarget.value);
        });
        dropdownFpsDisplay = GameObject.Find("DropdownFpsDisplay").GetComponent<Dropdown>();
        dropdownFpsDisplay.value = PlayerPrefs.GetInt("fpsDisplay", 1);
        dropdownFpsDisplay.onValueChanged.AddListener(delegate {
            ChangeFpsDisplay(dropdownFpsDisplay.value);
        });
        dropdownAudio = GameObject.Find("DropdownAudio").GetComponent<Dropdown>();
        dropdownAudio.value = PlayerPrefs.GetInt("audio", 0);
        dropdownAudio.onValueChanged.AddListener(delegate {
            ChangeAudio(dropdownAudio.value);
        });
        headMovement = PlayerPrefs.GetInt("headMovement", 0);
        dropdownHead = GameObject.Find("DropdownHead").GetComponent<Dropdown>();
        dropdownHead.value = PlayerPrefs.GetInt("headMovement", 0);
        dropdownHead.onValueChanged.AddListener(delegate {
            ChangeHeadMovement(dropdownHead.value);
        });
        isSwipeInverted = PlayerPrefs.GetInt("isSwipeInverted", 0);
        dropdownSwipeInverted = GameObject.Find("DropdownSwipeInverted").GetComponent<Dropdown>();
        dropdownSwipeInverted.value = PlayerPrefs.GetInt("isSwipeInverted", 0);
        dropdownSwipeInverted.onValueChanged.AddListener(delegate {
            ChangeSwipeInverted(dropdownSwipeInverted.value);
        });
        dropdownLanguage = GameObject.Find("DropdownLanguage").GetComponent<Dropdown>();
        dropdownLanguage.value = PlayerPrefs.GetInt("language", 0);
        dropdownLanguage.onValueChanged.AddListener(delegate {
            ChangeLanguage(dropdownLanguage.value);
        });
        
        // Hidden only after all its dropdowns have been found, since GameObject.Find cannot see
        // children of an inactive panel.
        settingsPanel.SetActive(false);
        
        buttonSkills = GameObject.Find("ButtonSkills");
        buttonQuest = GameObject.Find("ButtonQuest");
        buttonInventory = GameObject.Find("ButtonInventory");
        buttonMenu = GameObject.Find("ButtonMenu");
        scrollsTab = GameObject.Find("ScrollsTab");
        notesTab = GameObject.Find("NotesTab");
        mapsTab = GameObject.Find("MapsTab");
        iapTab = GameObject.Find("IAPTab");
        dailyDungeonsTab = GameObject.Find("DailyDungeonsTab");
        proceduralDungeonsTab = GameObject.Find("ProceduralDungeonsTab");
        artifactsTab = GameObject.Find("ArtifactsTab");
        artifactImage1 = GameObject.Find("ArtifactId1");
        artifactImage2 = GameObject.Find("ArtifactId2");
        artifactImage3 = GameObject.Find("ArtifactId3");
        artifactDescriptionText = GameObject.Find("ArtifactDescriptionText").GetComponent<Text>();
        overlayInfoWithBg = GameObject.Find("OverlayInfoTextWithBg");
        overlayInfoTextWithBgText = GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>();
        overlayInfoWithBg.SetActive(false);
        betaEndOverlay = GameObject.Find("BetaEndOverlay");
        betaEndOverlay.SetActive(false);
        
        // The managers are plain C# objects, and their order matters. skillManager must exist
        // before InitAbilityPanel and levelManager before InitTeleportPanel, both of which run
        // later in this method. levelManager receives the current save file when it is built.
        itemManager = new ItemManager();
        inventoryManager = new InventoryManager();
        npcInventoryManager = new NpcInventoryManager();
        characterSheetManager = new CharacterSheetManager();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
        skillManager = new SkillManager(this);
        levelManager = new LevelManager(this, SaveManager.GetCurrentSaveFile());
        questManager = new QuestManager(this);
        noteManager = new NoteManager();
        sideQuestManager = new SideQuestManager();
        iAPBuffManager = new IAPBuffManager(this);
        artifactManager = new ArtifactManager();
        iapElementManager = new IAPElementManager();
        dailyDungeonManager = new DailyDungeonManager();
        
        enemyInfoPanel = GameObject.Find("EnemyInfoPanel");
        enemyInfoPanelName = enemyInfoPanel.transform.Find("EnemyName").GetComponent<Text>();
        enemyInfoPanelHpBar = enemyInfoPanel.transform.Find("EnemyHpBarBg").Find("EnemyHpBar").GetComponent<Image>();
        enemyInfoPanelAdditionalInfo = enemyInfoPanel.transform.Find("AdditionalInfo").GetComponent<Text>();
        enemyInfoPanel.SetActive(false);

        chatWindowText = GameObject.Find("ChatWindowText").GetComponent<Text>();
        chatWindowGo = GameObject.Find("ChatWindowBg");
        leftPlayer = playerPrefab.transform.Find("LeftPlayer").gameObject;
        rightPlayer = playerPrefab.transform.Find("RightPlayer").gameObject;
        leftPlayerManager = leftPlayer.GetComponent<LeftPlayer>();
        rightPlayerManager = rightPlayer.GetComponent<RightPlayer>();

        levelTitle = GameObject.Find("LevelTitle");
        levelTitle.SetActive(false);

        overlayInfoText = GameObject.Find("OverlayInfoText");
        overlayInfoText.SetActive(false);
        
        abilityPanelAbilities = GameObject.Find("AbilityPanelAbilities");
        
        mainMenuPanel = GameObject.Find("MainMenuPanel");

        inventoryPanel = GameObject.Find("InventoryPanel");
        leftSheetGO = GameObject.Find("LeftSheet");
        rightSheetGO = GameObject.Find("RightSheet");

        gameOverPanel = GameObject.Find("GameOverPanel");
        teleportPanel = GameObject.Find("TeleportPanel");
        teleportPanelContent = GameObject.Find("TeleportPanelContent");
        // Builds the teleport buttons from levelManager, then hides the panel.
        InitTeleportPanel();
        teleportPanel.SetActive(false);

        blacksmithPanel = GameObject.Find("BlacksmithPanel");

        npcPanel = GameObject.Find("NpcPanel");
        npcPanelMessage = GameObject.Find("NpcPanelMessageText").GetComponent<Text>();

        npcTalkPanel = GameObject.Find("NPCTalkPanel");
        npcTalkPanelText = GameObject.Find("NPCTalkText").GetComponent<Text>();
        npcTalkTradeButton = GameObject.Find("NpcTalkPanelTradeButton");
        npcTalkPanelNextButton = GameObject.Find("NpcTalkPanelNextButton");
        npcTalkSideQuestsButton = GameObject.Find("NpcTalkPanelSideQuestsButton");

        questPanel = GameObject.Find("QuestPanel");
        questText = GameObject.Find("QuestText").GetComponent<Text>();
        notesText = GameObject.Find("NotesText").GetComponent<TextMeshProUGUI>();
        mapsTabContainerTransform = GameObject.Find("MapsTabContainer").transform;

        // Slot defaults: the left hero starts with a basic melee attack in slot 2 and the right
        // hero in slot 1. InitAbilityPanel below reads these entries, so they must be added first.
        leftPlayerSkillSlots.Add(1, null);
        leftPlayerSkillSlots.Add(2, new BasicMeleeAttack(this));
        leftPlayerSkillSlots.Add(3, null);
        leftPlayerSkillSlots.Add(4, null);
        leftPlayerSkillSlots.Add(5, null);
        leftPlayerSkillSlots.Add(6, null);
        leftPlayerSkillSlots.Add(7, null);
        leftPlayerSkillSlots.Add(8, null);

        rightPlayerSkillSlots.Add(1, new BasicMeleeAttack(this));
        rightPlayerSkillSlots.Add(2, null);
        rightPlayerSkillSlots.Add(3, null);
        rightPlayerSkillSlots.Add(4, null);
        rightPlayerSkillSlots.Add(5, null);
        rightPlayerSkillSlots.Add(6, null);
        rightPlayerSkillSlots.Add(7, null);
        rightPlayerSkillSlots.Add(8, null);

        npcBlacksmith = new Blacksmith(this);
        npcGuardAtLevel3 = new GuardAtLevel3(this);
        npcGuardAtLevel1 = new GuardAtLevel1(this);
        npcGuardAtLevel9 = new GuardAtLevel9(this);
        luckyChestVendor = new LuckyChestVendor(this);

        hero1AvatarImage = GameObject.Find("Hero1AvatarImage").GetComponent<Image>();
        hero2AvatarImage = GameObject.Find("Hero2AvatarImage").GetComponent<Image>();

        hero1AvatarImageAbility = GameObject.Find("AbilityPanelLeftAvatar").GetComponent<Image>();
        hero2AvatarImageAbility = GameObject.Find("AbilityPanelRightAvatar").GetComponent<Image>();

        abilityPanel = GameObject.Find("AbilityPanel");
        abilitySlotsLeft = GameObject.Find("AbilitySlotsLeft");
        abilitySlotsRight = GameObject.Find("AbilitySlotsRight");
        abilityPanelPointsText = GameObject.Find("AbilityPanelPointsText").GetComponent<Text>();

        // InitAbilityPanel uses instance.skillsAtlas, and instance was set earlier in Awake, so
        // this call must stay after that assignment.
        InitAbilityPanel();
        abilityPanel.SetActive(false);

        // Resources.Load returns null when no "avatarAtlas" resource exists, and the next line
        // would then throw. GetSprites fills the array sized by spriteCount.
        avatarAtlas = (SpriteAtlas) Resources.Load("avatarAtlas");
        avatarSpriteArray = new Sprite[avatarAtlas.spriteCount];
        avatarAtlas.GetSprites(avatarSpriteArray);
        foreach (Sprite s in avatarSpriteArray) {
            if (s.name.Contains("m_")) {
                avatarSpriteArrayMale.Add(s);
            }
            else {
                avatarSpriteArrayFemale.Add(s);
            }
        }
        
        compassGo = GameObject.Find("Compass");
        mapsTabOverlayGo = GameObject.Find("MapsTabOverlayPanel");
        mapsTabOverlayMapImage = GameObject.Find("MapsTabOverlayPanelImage").GetComponent<Image>();

        // The dependency check finishes asynchronously, and the continuation only sets
        // isFirebaseReady or logs the failure status.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available) {
                var instance = Firebase.FirebaseApp.DefaultInstance;
                isFirebaseReady = true;
            }
            else {
                Debug.LogError(System.String.Format("Could not resolve all Firebase dependencies: {0}", dependencyStatus));
            }
        });
    }

    // Show enemy info panel.
    public void ShowEnemyInfoPanel(BaseEnemy enemy) {
        // The enemy is remembered so that Update and Hide calls coming from other enemies are
        // ignored. The name and resistances are set once here; the health bar is updated through
        // UpdateEnemyInfoPanel.
        enemyInfoPanel.SetActive(true);
        enemyForInfoPanel = enemy;
        enemyInfoPanelName.text = enemy.fancyName;
        enemyInfoPanelAdditionalInfo.text = enemy.GetResistancesText();
        UpdateEnemyInfoPanel(enemy);
        GuiManager.instance.UpdateEnemyStatusEffects(enemy);
    }

    /// <summary>
    /// Only the enemy currently shown may update the bar, whose fill is its health divided by its
    /// maximum health.
    /// </summary>
    public void UpdateEnemyInfoPanel(BaseEnemy enemy) {
        if (enemyForInfoPanel == enemy) {
            enemyInfoPanelHpBar.fillAmount = enemyForInfoPanel.healthPoints / enemyForInfoPanel.maxHealthPoints;
        }
    }

    /// <summary>
    /// Hides the panel only if this enemy is the one displayed, so another enemy leaving range does
    /// not close it.
    /// </summary>
    public void HideEnemyInfoPanel(BaseEnemy enemy) {
        if (enemyForInfoPanel == enemy) {
            enemyForInfoPanel = null;
            enemyInfoPanel.SetActive(false);        
        }
    }

    public void ShowNpcPanelMessage(string message) {
        npcPanelMessage.text = message;
    }

    /// <summary>
    /// The flag is set again by the scene-loaded handlers for teleports, walking level changes and
    /// the gem teleport, so each such arrival rebuilds trader stock on the next visit.
    /// </summary>
    public void ResetBlacksmithInventory() {
        resetBlacksmithInventory = true;
    }

    /// <summary>
    /// The blacksmith and the lucky-chest vendor share the one reset flag and the one trade
    /// inventory. Stock is rebuilt after a scene change sets the flag again, or when the inventory
    /// holds the other trader's stock, so reopening the same trader in the same visit keeps its
    /// stock.
    /// </summary>
    public void SetupNpcInventory() {
        if (openedNpc == npcBlacksmith) {
            if (resetBlacksmithInventory || npcInventoryStockedFor != openedNpc) {
                resetBlacksmithInventory = false;
                npcInventoryStockedFor = openedNpc;
                npcInventoryManager.RemoveAll();
                npcInventoryManager.AddItem(itemManager.GetItemById(50001), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30002), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30001), 1, -1);
                
                npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), Item.Rarity.COMMON, Item.ItemType.WEAPON, true), 1, -1);
                
                // Random.Range with ints excludes the maximum, so this gives 5 to 9. The loop runs
                // from 0 through that value inclusive, adding 6 to 10 random items. Together with
                // the three fixed items, the common weapon and the two items after the loop, the
                // blacksmith shows 12 to 16 items.
                int randomItemCount = UnityEngine.Random.Range(5, 10);
                for (int i = 0; i <= randomItemCount; i++) {
                    npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), GetRandomItemRarityForBlacksmith(), null, false), 1, -1);
                }

                npcInventoryManager.AddItem(itemManager.GetItemById(30031), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(30032), 1, -1);
                
                npcInventoryManager.UpdateInventory();
            }
        }
        else if (openedNpc == luckyChestVendor) {
            if (resetBlacksmithInventory || npcInventoryStockedFor != openedNpc) {
                resetBlacksmithInventory = false;
                npcInventoryStockedFor = openedNpc;
                npcInventoryManager.RemoveAll();
                // Random.Range(2, 4) gives 2 or 3, so the inclusive loop adds 3 or 4 random items.
                // With the five fixed items, the vendor shows 8 or 9 items.
                int random = UnityEngine.Random.Range(2, 4);
                for (int i = 0; i <= random; i++) {
                    npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(GetRandomItemLevelForBlacksmith(), GetRandomItemRarityForBlacksmith(), null, true), 1, -1);
                }
                
                npcInventoryManager.AddItem(itemManager.GetItemById(50008), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50004), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50005), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50006), 1, -1);
                npcInventoryManager.AddItem(itemManager.GetItemById(50007), 1, -1);
                
                npcInventoryManager.UpdateInventory();    
            }
        }
    }

    /// <summary>
    /// rr is 1 to 100 inclusive. 86 to 100 gives RARE (15%), 71 to 85 gives UNCOMMON (15%), and 1
    /// to 70 gives COMMON (70%).
    /// </summary>
    private Item.Rarity GetRandomItemRarityForBlacksmith() {
        int rr = UnityEngine.Random.Range(1, 101);
        if (rr > 85) {
            return Item.Rarity.RARE;
        }
        if (rr > 70) {
            return Item.Rarity.UNCOMMON;
        }
        return Item.Rarity.COMMON;
    }

    /// <summary>
    /// The range is from the left hero's level minus 8 up to that level, because the int maximum is
    /// exclusive. Results below 1 are clamped to 1. At level 5 the draw is -3 to 5, so 1 comes out
    /// 5 times in 9; at level 12 it is 4 to 12.
    /// </summary>
    private int GetRandomItemLevelForBlacksmith() {
        int max = leftPlayerManager.stat.level+1;
        int rr = UnityEngine.Random.Range(leftPlayerManager.stat.level - 8, max);
        if (rr < 1) {
            rr = 1;
        }
        return rr;
    }
    
    public void SetupNpcInventoryOLDDDDDDDDDD() {
        int npcId = leftPlayerManager.stat.level+rightPlayerManager.stat.level;
        if (blacksmithInventoryLastState != npcId) {
            blacksmithInventoryLastState = npcId;
            UnityEngine.Random.InitState(npcId);
            npcInventoryManager.RemoveAll();
            npcInventoryManager.AddItem(itemManager.GetItemById(50001), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, Item.Rarity.RARE, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, Item.Rarity.RARE, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, Item.Rarity.UNCOMMON, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(rightPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GenerateItemForLevel(leftPlayerManager.stat.level, null, null, true), 1, -1);
            npcInventoryManager.AddItem(itemManager.GetItemById(30031), 1, -1);
            npcInventoryManager.AddItem(itemManager.GetItemById(30032), 1, -1);
            UnityEngine.Random.InitState(Time.frameCount);
        }        
    }

    /// <summary>
    /// Equips both heroes' starting gear and adds starting consumables to the inventory. It
    /// refreshes all eight attack buttons per side so they match the default slots. When
    /// IsGodModeActive is true, it also unlocks recipes 1 to 17, marks the challenge entrance
    /// found, and fills the inventory with a fixed batch of items, generated gear, 50000 gold and
    /// five of each id from 30001 to 30034.
    /// </summary>
    public void SetupNewGameInventory() {
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, itemManager.GetItemById(8000), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, itemManager.GetItemById(8001), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.BOOTS, itemManager.GetItemById(8002), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.BOOTS, itemManager.GetItemById(8002), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.ARMOR, itemManager.GetItemById(8003), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.ARMOR, itemManager.GetItemById(8005), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.HAT, itemManager.GetItemById(8004), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.HAT, itemManager.GetItemById(8006), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, itemManager.GetItemById(7000), CharacterSheetManager.PlayerPosition.LEFT);
        characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE, itemManager.GetItemById(7000), CharacterSheetManager.PlayerPosition.RIGHT);
        characterSheetManager.UpdateSheet();

        inventoryManager.AddItem(itemManager.GetItemById(7000), false);
        inventoryManager.AddItem(itemManager.GetItemById(7000), false);
        inventoryManager.AddItem(itemManager.GetItemById(7001), false);
        inventoryManager.AddItem(itemManager.GetItemById(7001), false);
        
        for (int i = 1; i <= 8; i++) {
            GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().SetSkill();
        }

        if (IsGodModeActive()) {
            for (int i = 1; i <= 17; i++) {
                MagicForgeManager.instance.RecipeFound(i);
            }
            ProceduralChallengeManager.instance.MainEntranceFound();
            inventoryManager.AddItem(itemManager.GetItemById(50040), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(50040), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(50041), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(50041), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(50002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(50002), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(5), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(8), false, 1, -1, true);
            inventoryManager.AddItem(inventoryManager.GenerateLockedGearChest(10), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60000), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60009), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60010), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60010), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60011), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60011), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60012), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60012), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60013), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60013), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60014), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60014), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(30001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(30001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(30001), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60035), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(60036), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(7004), false, 1, -1, true);
            
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.LEGENDARY, Item.ItemType.BRACERS, true), false, 1, -1, true);
            
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(11, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(12, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(13, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(5, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(6, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(7, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(8, Item.Rarity.RARE, Item.ItemType.RING, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(9, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, Item.ItemType.NECKLACE, true), false, 1, -1, true);
            
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GenerateItemForLevel(10, Item.Rarity.RARE, null, true), false, 1, -1, true);
            
            inventoryManager.AddGold(50000, 2f);
            
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10002), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10003), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10004), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10005), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10006), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10007), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            inventoryManager.AddItem(itemManager.GetItemById(10008), false, 1, -1, true);
            
            for (int i = 30001; i <= 30034; i++) {
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
                inventoryManager.AddItem(itemManager.GetItemById(i), false, 1, -1, true);
            }
        }
    }

    /// <summary>
    /// Saves, stops any grid step in progress, then reloads "level_challenge" through the teleport
    /// handler, which restores enemies only for this scene.
    /// </summary>
    public void ResetChallenge() {
        SaveManager.Save(this, true);
        isLevelChangingInProgress = true;
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().FinishMovingImmediately();
        SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
        SceneManager.LoadScene("level_challenge");
    }

    /// <summary>
    /// Unsubscribes itself and unpauses time, since the teleport panel may have left timeScale at
    /// 0. Enemy state is restored only on "level_challenge"; in other levels enemies come back, and
    /// the chat says so except in "level1". The party is placed at "LevelTeleportPoint" now and
    /// again one frame later by the coroutine.
    /// </summary>
    public void SceneLoadedAfterTeleport(Scene newScene, LoadSceneMode mode) {
        ResetBlacksmithInventory();
        SceneManager.sceneLoaded -= SceneLoadedAfterTeleport;
        Time.timeScale = 1f;
        AudioManager.instance.PlayAmbientMusic();
        enemyInfoPanel.SetActive(false);
        GuiManager.instance.CloseGameOverPanelAtChallengeLevel();
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        SaveFile sf = SaveManager.GetCurrentSaveFile();
        levelManager.currentSaveFile = sf;
        levelManager.AddLevelData();
        
        // A null save file skips all per-level restoration, but placement still happens.
        if (sf != null) {
            if (SceneManager.GetActiveScene().name == "level_challenge") {
                LoadLevelDataForEnemies(sf);
            }
            HideAlreadyKilledBosses(sf);
            LoadLevelDataForChests(sf);
            LoadLevelDataForItemsOnFloor(sf);
            LoadLevelDataForDoors(sf);
            LoadLevelDataForBreakables(sf);
            LoadLevelDataForSkillStands(sf);
            LoadLevelDataForWells(sf);
            LoadLevelDataForSkullGemLock(sf);

            LoadLevelDataForNotes(sf);
            LoadLevelDataForMaps(sf);
            
            LoadLevelDataForRecipes(sf);
        }
        
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        if (newScene.name != "level1") {
            AddChatLine("<color=#ffcc00ff>" + LocalizationManager.GetTranslation("Dynamic/Enemies respawned!") + "</color>");
        }
        
        RefreshTeleportPanel();
        ShowLevelTitle();
        GridMovement pm = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        pm.FinishMovingImmediately();
        pm.ClearColliders();
        pm.TurnOffProceduralLight();
        ResetVariablesAfterLevelChange();
        SetCompass();
        
        AudioManager.instance.PlayLocalTeleport();
        GameObject startPoint = GameObject.Find("LevelTeleportPoint");
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        StartCoroutine("SetPlayerPositionAfterTeleport", startPoint);
        MinimapManager.instance.GenerateMap();
    }

    /// <summary>
    /// Started by its method name as a string, so renaming this method breaks the calls without a
    /// compile error. Waiting one frame lets the new scene finish its own startup before the final
    /// placement. The yaw is rounded and snapped to an exact cardinal rotation with the matching
    /// facing, and the method ends by clearing isLevelChangingInProgress.
    /// </summary>
    private IEnumerator SetPlayerPositionAfterTeleport(GameObject levelTeleportPoint) {
        yield return null;
        
        GridMovement pm = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
        pm.FinishMovingImmediately();
        playerPrefab.transform.position = new Vector3(levelTeleportPoint.transform.position.x, playerPrefab.transform.position.y, levelTeleportPoint.transform.position.z);
        playerPrefab.transform.rotation = levelTeleportPoint.transform.rotation;
        if (Math.Round(levelTeleportPoint.transform.eulerAngles.y) == 0) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            pm.SetFacing(Facing.NORTH);
        }
        if (Math.Round(levelTeleportPoint.transform.eulerAngles.y) == 90) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            pm.SetFacing(Facing.EAST);
        }
        if (Math.Round(levelTeleportPoint.transform.eulerAngles.y) == 180) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            pm.SetFacing(Facing.SOUTH);
        }
        if (Math.Round(levelTeleportPoint.transform.eulerAngles.y) == 270) {
            playerPrefab.transform.rotation = Quaternion.Euler(0f, 270f, 0f);
            pm.SetFacing(Facing.WEST);
        }
        SetCompass();
        isLevelChangingInProgress = false;
    }

    /// <summary>
    /// DOKill stops a pending fade-in on the teleport panel, so its OnComplete never runs and
    /// cannot set timeScale to 0 after the new scene loads. The state is saved before loading.
    /// </summary>
    public void TeleportToLevel(string levelId, bool fromTeleportPanel = true) {
        isLevelChangingInProgress = true;
        GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().FinishMovingImmediately();
        teleportPanel.GetComponent<CanvasGroup>().DOKill();
        SceneManager.sceneLoaded += SceneLoadedAfterTeleport;
        SaveManager.Save(this);
        SceneManager.LoadScene(levelId);
    }

    /// <summary>
    /// An empty id, which locked buttons keep, does nothing. Otherwise the panel is hidden at once
    /// rather than faded.
    /// </summary>
    public void TeleportToLevelButton(string levelId) {
        if (levelId != "") {
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            teleportPanel.SetActive(false);
            TeleportToLevel(levelId);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old buttons stay present for the rest of
    /// this frame next to the rebuilt ones.
    /// </summary>
    private void RefreshTeleportPanel() {
        foreach (Transform child in teleportPanelContent.transform) {
            GameObject.Destroy(child.gameObject);
        }
        InitTeleportPanel();        
    }

    /// <summary>
    /// Builds one button per teleportable level. Unlocked levels, or every level in god mode, get
    /// their id and a localized name; the current scene's button is greyed (150,150,150) and
    /// disabled with a "current location" suffix. Locked levels show "LOCKED", stay disabled and
    /// keep an empty id.
    /// </summary>
    private void InitTeleportPanel() {
        List<Level> levels = levelManager.GetAllTeleportableLevel();
        int levelCount = levels.Count;
        for (int i = 0; i < levelCount; i++) {
            GameObject o = Instantiate(Resources.Load("TeleportPanelElement"), Vector3.zero, Quaternion.identity) as GameObject;
            o.transform.SetParent(teleportPanelContent.transform);
            o.transform.localScale = new Vector2(1, 1);
            if (levels[i].isTeleportUnlocked() || IsGodModeActive()) {
                o.transform.GetComponent<Button>().interactable = true;
                o.GetComponent<TeleportElementUIButton>().levelId = levels[i].id;
                if (levels[i].id == SceneManager.GetActiveScene().name) {
		            o.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + levels[i].id) + " (" + LocalizationManager.GetTranslation("Dynamic/current location") + ")";
		            o.transform.GetComponent<Button>().interactable = false;
		            o.transform.Find("Text").GetComponent<Text>().color = new Color32(150,150,150,255);
                }
                else {
                    o.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + levels[i].id);
                    o.transform.Find("Text").GetComponent<Text>().color = new Color32(255,255,255,255);
                }
            }
            else {
                o.transform.GetComponent<Button>().interactable = false;
                o.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/LOCKED");
                o.transform.Find("Text").GetComponent<Text>().color = new Color32(150,150,150,255);
            }
        }
    }

    /// <summary>
    /// Any string other than "left", including a null one, selects the right hero.
    /// </summary>
    private BasePlayerManager GetPlayerManagerByPosition(string playerPosition) {
        if (playerPosition == "left") {
            return leftPlayerManager;
        }
        else {
            return rightPlayerManager;
        }
    }
    
    /// <summary>
    /// Creates one ability element per known skill, suffixing each name with "_i" and storing the
    /// skill id on its draggable icon for RefreshAbilityPanel to read back. The drop zones then
    /// show the current slots, and the panel opens on the left hero.
    /// </summary>
    private void InitAbilityPanel() {
        int numberOfSkills = skillManager.GetNumberOfSkills();
        List<Skill> allSkills = skillManager.GetAllSkill();
        for (int i = 0; i < numberOfSkills; i++) {
            GameObject o = Instantiate(Resources.Load("AbilityElement"), Vector3.zero, Quaternion.identity) as GameObject;
            o.transform.SetParent(abilityPanelAbilities.transform);
            o.transform.localScale = new Vector2(1, 1);
            o.name += "_" + i;
            o.transform.Find("Icon").GetComponent<Image>().sprite = instance.skillsAtlas.GetSprite(allSkills[i].image);
            o.transform.Find("Icon").GetComponent<SkillDraggable>().SetSkillId(allSkills[i].id);
        }
        for (int i = 1; i <= 8; i++) {
            GameObject.Find("AbilitySlot" + i + "Left").GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[i]);
            GameObject.Find("AbilitySlot" + i + "Right").GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[i]);
        }
        RefreshAbilityPanel("left");
    }

    private void RefreshAbilityPointsText(string playerPosition) {
        if (playerPosition == "left") {
            abilityPanelPointsText.text = LocalizationManager.GetTranslation("Dynamic/Ability points") + ": " + leftPlayerManager.stat.unusedAbilityPoints;
        }
        else {
            abilityPanelPointsText.text = LocalizationManager.GetTranslation("Dynamic/Ability points") + ": " + rightPlayerManager.stat.unusedAbilityPoints;
        }
    }
    
    /// <summary>
    /// Existing listeners are removed first, so repeated refreshes never stack handlers that would
    /// upgrade twice per click. On success the points text and panel are redrawn; otherwise a "not
    /// enough points" message is shown.
    /// </summary>
    public void AddUpgradeListenerToAbilityButton(Button button, BasePlayerManager playerManager, Skill skill) {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            audioManager.UiCommonClick();
            if (playerManager.UpgradeAbility(skill)) {
                RefreshAbilityPointsText(playerManager.playerPosition);
                RefreshAbilityPanel(playerManager.playerPosition);
            }
            else {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough ability points"));
            }
        });
    }

    /// <summary>
    /// A successful learn makes the icon opaque and draggable and turns the button's text into
    /// "Upgrade". It also swaps this button's listener for the upgrade handler, then redraws the
    /// whole panel.
    /// </summary>
    public void AddLearnListenerToAbilityButton(Button button, BasePlayerManager playerManager, Skill skill) {
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            audioManager.UiCommonClick();
            if (playerManager.LearAbility(skill.id)) {
                button.gameObject.transform.parent.transform.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
                button.gameObject.transform.parent.transform.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(true);
                button.gameObject.transform.parent.transform.Find("UpgradeButton").transform.Find("UpgradeButtonText").GetComponent<Text>().text = "Upgrade";
                RefreshAbilityPointsText(playerManager.playerPosition);
                AddUpgradeListenerToAbilityButton(button, playerManager, skill);
                RefreshAbilityPanel(playerManager.playerPosition);
            }
            else {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough ability points"));
            }
        });
    }
    
    /// <summary>
    /// Shows only the chosen hero's slot bar and dims the other hero's avatar to alpha 70 of 255.
    /// </summary>
    public void RefreshAbilityPanel(string playerPosition) {
        skillManager.ClearDraggedSkill();
        if (playerPosition == "left") {
            abilitySlotsLeft.SetActive(true);
            abilitySlotsRight.SetActive(false);
            for (int i = 1; i <= 8; i++) {
                GameObject.Find("AbilitySlot" + i + "Left").GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[i]);
            }
            GameObject.Find("AbilityPanelLeftAvatarButton").transform.Find("Mask").transform.Find("AbilityPanelLeftAvatar").GetComponent<Image>().color = new Color32(255,255,255,255);
            GameObject.Find("AbilityPanelRightAvatarButton").transform.Find("Mask").transform.Find("AbilityPanelRightAvatar").GetComponent<Image>().color = new Color32(255,255,255,70);
            
        }
        else {
            abilitySlotsLeft.SetActive(false);
            abilitySlotsRight.SetActive(true);
            for (int i = 1; i <= 8; i++) {
                GameObject.Find("AbilitySlot" + i + "Right").GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[i]);
            }
            GameObject.Find("AbilityPanelLeftAvatarButton").transform.Find("Mask").transform.Find("AbilityPanelLeftAvatar").GetComponent<Image>().color = new Color32(255,255,255,70);
            GameObject.Find("AbilityPanelRightAvatarButton").transform.Find("Mask").transform.Find("AbilityPanelRightAvatar").GetComponent<Image>().color = new Color32(255,255,255,255);
        }
        
        RefreshAbilityPointsText(playerPosition);
        BasePlayerManager playerManager = GetPlayerManagerByPosition(playerPosition);
        // Each element's listeners are cleared first, so a button that gets no new listener below
        // does nothing when clicked. Unfound skills show only their name, faded to 0.2 alpha, with
        // the button hidden. Found skills fall into three cases. Learned below max level:
        // draggable, Upgrade, and current plus next-level description. Learned at max: button
        // hidden. Not learned: faded and not draggable, with Learn shown only once the hero's
        // level meets requiredLevel.
        foreach (Transform ability in abilityPanelAbilities.transform) {
            ability.transform.Find("UpgradeButton").GetComponent<Button>().onClick.RemoveAllListeners();
            int skillId = ability.transform.Find("Icon").GetComponent<SkillDraggable>().GetSkillId();
            Skill skill = skillManager.GetSkillById(skillId);
            if (skillManager.IsSkillFoundYet(skillId)) {
                ability.transform.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 1f);
                ability.transform.Find("Name").GetComponent<Text>().text = skill.name;
                ability.transform.Find("Cooldown").GetComponent<Text>().text = (string.Format(LocalizationManager.GetTranslation("Dynamic/Cooldown x seconds"), skill.cooldownInSeconds) + "      " + string.Format(LocalizationManager.GetTranslation("Dynamic/Cast time x seconds"), skill.castTime) + "\n" + LocalizationManager.GetTranslation("Dynamic/Mana cost:") + " " + skill.manaCost);
                ability.transform.Find("Level").GetComponent<Text>().text = (LocalizationManager.GetTranslation("Dynamic/Required level:") + " " + skill.requiredLevel + "\n" + LocalizationManager.GetTranslation("Dynamic/Skill Level:") + " " + playerManager.GetAbilityLevel(skill.id));
                ability.transform.Find("UpgradeButton").gameObject.SetActive(true);
                if (playerManager.IsAbilityLearned(skillId)) {
                    ability.transform.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(true);
                    ability.transform.Find("UpgradeButton").transform.Find("UpgradeButtonText").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/Upgrade");
                    if (playerManager.GetAbilityLevel(skill.id) < skill.maxLevel) {
                        AddUpgradeListenerToAbilityButton(ability.transform.Find("UpgradeButton").GetComponent<Button>(), playerManager, skill);
                        ability.transform.Find("Description").GetComponent<Text>().text = (skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id)) + " " + LocalizationManager.GetTranslation("Dynamic/Next Level:") + "  " + skill.GetModifierDescriptionForLevel(playerManager.GetAbilityNextLevel(skill.id)));
                    }
                    else {
                        ability.transform.Find("UpgradeButton").gameObject.SetActive(false);
                        ability.transform.Find("Description").GetComponent<Text>().text = skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id));
                    }
                }
                else {
                    ability.transform.Find("Description").GetComponent<Text>().text = skill.GetDescriptionForLevel(playerManager.GetAbilityLevel(skill.id));
                    ability.transform.Find("Icon").GetComponent<SkillDraggable>().SetDraggable(false);
                    ability.transform.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 0.2f);
                    if (playerManager.stat.level >= skill.requiredLevel) {
                        ability.transform.Find("UpgradeButton").transform.Find("UpgradeButtonText").GetComponent<Text>().text = LocalizationManager.GetTranslation("Dynamic/Learn");
                        AddLearnListenerToAbilityButton(ability.transform.Find("UpgradeButton").GetComponent<Button>(), playerManager, skill);
                    }
                    else {
                        ability.transform.Find("UpgradeButton").transform.Find("UpgradeButtonText").GetComponent<Text>().text = string.Format(LocalizationManager.GetTranslation("Dynamic/Require Level x"), skill.requiredLevel);
                    }
                }
            }
            else {
                ability.transform.Find("Icon").GetComponent<Image>().color = new Vector4(1f, 1f, 1f, 0.2f);
                ability.transform.Find("Name").GetComponent<Text>().text = skill.name;
                ability.transform.Find("Description").GetComponent<Text>().text = "";
                ability.transform.Find("Cooldown").GetComponent<Text>().text = "";
                ability.transform.Find("Level").GetComponent<Text>().text = "";
                ability.transform.Find("UpgradeButton").gameObject.SetActive(false);
            }
        }
    }

    public ItemManager GetItemManager() {
        return itemManager;
    }

    public void HideTooltip() {
        LootOverlayManager.instance.CloseAll();
    }

    public void ShowTooltip(Item item) {
        LootOverlayManager.instance.ShowLoot(item);
    }

    /// <summary>
    /// Refused while an item is being dragged into the world. The game pauses and the fade runs on
    /// unscaled time; the open flag is set and both cameras are turned off only when the fade
    /// completes.
    /// </summary>
    public void OpenInventoryPanel() {
        if (inventoryManager.IsDraggedToWorldInProgress()) return;
        inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateInventoryPageButtons();
        FloatingTextManager.instance.Hide();
        CloseNpcTalkPanel();
        LootOverlayManager.instance.CloseAll();
        Time.timeScale = 0f;
        characterSheetManager.UpdateStatsText();
        inventoryPanel.SetActive(true);
        audioManager.UiCommonClick();
        inventoryPanel.GetComponent<CanvasGroup>().alpha = 0f;
        inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        inventoryPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true).OnComplete(() => {
            isInventoryPanelOpen = true;
            mainCamera.enabled = false;
            MinimapManager.instance.minimapCameraGo.SetActive(false);
        });
    }

    /// <summary>
    /// Time is restored before the fade-out, which uses scaled time. The panel is parked at x =
    /// 1350 and deactivated only when the fade ends.
    /// </summary>
    public void CloseInventoryPanel() {
        inventoryManager.ClearNewItems();
        Time.timeScale = 1f;
        GuiManager.instance.HideItemInfo();
        audioManager.UiCommonClick();
        mainCamera.enabled = true;
        MinimapManager.instance.minimapCameraGo.SetActive(true);
        inventoryPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            inventoryPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1350f, 0f);
            isInventoryPanelOpen = false;
            inventoryPanel.SetActive(false);
        });
        inventoryManager.ClearDraggableItem();
    }

    /// <summary>
    /// Slides the panel up to y = 1015 instead of hiding it, and leaves it active so
    /// MoveInventoryPanel can bring it back. The slide uses unscaled time.
    /// </summary>
    public void CloseInventoryPanelForWorldDrag() {
        Time.timeScale = 1f;
        mainCamera.enabled = true;
        inventoryPanel.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0f, 1015f), 0.4f).OnComplete(() => {
            isInventoryPanelOpen = false;
        }).SetUpdate(true);
    }

    public void MoveInventoryPanel(Vector2 position) {
        inventoryPanel.GetComponent<RectTransform>().anchoredPosition = position;
    }

    public void ToggleInventoryPanel() {
        audioManager.UiCommonClick();
        if (isInventoryPanelOpen) {
            CloseInventoryPanel();
        }
        else {
            OpenInventoryPanel();
        }
    }

    /// <summary>
    /// Returns the slot key holding the skill id, or -1 when no slot has it. Null slots are
    /// skipped.
    /// </summary>
    private int IsSkillAlreadyPresentAtPlayerBar(int skillId, string playerPosition) {
        int slotPosition = -1;
        if (playerPosition == "left") {
            foreach (KeyValuePair<int, Skill> entry in leftPlayerSkillSlots) {
                if (entry.Value != null) {
                    if (entry.Value.id == skillId) {
                        slotPosition = entry.Key;
                        break;
                    }
                }
            }
        }
        else {
            foreach (KeyValuePair<int, Skill> entry in rightPlayerSkillSlots) {
                if (entry.Value != null) {
                    if (entry.Value.id == skillId) {
                        slotPosition = entry.Key;
                        break;
                    }
                }
            }
        }
        return slotPosition;
    }

    /// <summary>
    /// Either the slot already holding this skill or the target slot being on cooldown cancels the
    /// whole change with a message. Otherwise the old slot is emptied, so a skill sits in only one
    /// slot per hero. The skill then gets currentLevel 1 and the hero's stat before going into the
    /// target slot. Dropping a skill from slot 3 onto slot 5 empties 3 and fills 5; dropping it
    /// back onto 3 empties 3 and refills it.
    /// </summary>
    public void ReplaceSkillAtSlot(int skillId, int slotPosition, string playerPosition) {
        Skill droppedSkill = skillManager.GetSkillById(skillId);
        string playerPositionStr = "";
        if (playerPosition == "left") {
            playerPositionStr = "Left";
            int slotContainsSkillAtId = IsSkillAlreadyPresentAtPlayerBar(skillId, playerPosition);
            if (slotContainsSkillAtId != -1) {
                if (GameObject.Find("AttackButtonSlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AttackButton>().isOnCooldown()) {
                    ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                    return;
                }
            }
            if (GameObject.Find("AttackButtonSlot" + slotPosition + playerPositionStr).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (slotContainsSkillAtId != -1) {
                leftPlayerSkillSlots[slotContainsSkillAtId] = null;
                GameObject.Find("AttackButtonSlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AbilitySlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AbilityDropzone>().SetAbility(null);
            }
            
            droppedSkill.currentLevel = 1;
            droppedSkill.playerStat = leftPlayerManager.stat;
            leftPlayerSkillSlots[slotPosition] = droppedSkill;
            GameObject.Find("AttackButtonSlot" + slotPosition + playerPositionStr).GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AbilitySlot" + slotPosition + playerPositionStr).GetComponent<AbilityDropzone>().SetAbility(leftPlayerSkillSlots[slotPosition]);
        }
        else {
            playerPositionStr = "Right";
            int slotContainsSkillAtId = IsSkillAlreadyPresentAtPlayerBar(skillId, playerPosition);            
            if (slotContainsSkillAtId != -1) {
                if (GameObject.Find("AttackButtonSlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AttackButton>().isOnCooldown()) {
                    ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                    return;
                }
            }
            if (GameObject.Find("AttackButtonSlot" + slotPosition + playerPositionStr).GetComponent<AttackButton>().isOnCooldown()) {
                ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You can't change ability while it's on cooldown."));
                return;
            }

            if (slotContainsSkillAtId != -1) {
                rightPlayerSkillSlots[slotContainsSkillAtId] = null;
                GameObject.Find("AttackButtonSlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AttackButton>().SetSkill();
                GameObject.Find("AbilitySlot" + slotContainsSkillAtId + playerPositionStr).GetComponent<AbilityDropzone>().SetAbility(null);
            }

            droppedSkill.currentLevel = 1;
            droppedSkill.playerStat = rightPlayerManager.stat;
            rightPlayerSkillSlots[slotPosition] = droppedSkill;
            GameObject.Find("AttackButtonSlot" + slotPosition + playerPositionStr).GetComponent<AttackButton>().SetSkill();
            GameObject.Find("AbilitySlot" + slotPosition + playerPositionStr).GetComponent<AbilityDropzone>().SetAbility(rightPlayerSkillSlots[slotPosition]);
        }
    }

    /// <summary>
    /// Records the scene name and party position as Crashlytics custom keys, only after Firebase
    /// reported its dependencies available.
    /// </summary>
    public void SetCrashlyticsValues() {
        if (!isFirebaseReady) {
            return;
        }
        
        Firebase.Crashlytics.Crashlytics.SetCustomKey("CurrentLevel", SceneManager.GetActiveScene().name);
        Firebase.Crashlytics.Crashlytics.SetCustomKey("PlayerPos", "x:" + playerPrefab.transform.position.x + " y:" + playerPrefab.transform.position.y + " z:" + playerPrefab.transform.position.z);
    }

    /// <summary>
    /// Used after walking into a new level. The remembered spawn name is used when set, otherwise
    /// "LevelStartPoint"; if neither object exists the next lines throw. Placement is done once,
    /// with no follow-up coroutine, and the flag is cleared directly at the end.
    /// </summary>
    private void SceneLoadedAfterLevelChangeFromPlayerMovement(Scene scene, LoadSceneMode mode) {
        ResetBlacksmithInventory();
        SceneManager.sceneLoaded -= SceneLoadedAfterLevelChangeFromPlayerMovement;

        GameObject startPoint;
        if (startingPointForLoadedLevel != "") {
            startPoint = GameObject.Find(startingPointForLoadedLevel);
        }
        else {
            startPoint = GameObject.Find("LevelStartPoint");
        }
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        GridMovement pm = playerPrefab.transform.GetComponent<GridMovement>();
        if (Math.Round(startPoint.transform.eulerAngles.y) == 0) { pm.SetFacing(Facing.NORTH); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 90) { pm.SetFacing(Facing.EAST); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 180) { pm.SetFacing(Facing.SOUTH); }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 270) { pm.SetFacing(Facing.WEST); }
        
        SetCrashlyticsValues();
        GameObject.Find("Forward").GetComponent<UiButtons>()._pressed = false;
        GameObject.Find("Back").GetComponent<UiButtons>()._pressed = false;
        
        ResetVariablesAfterLevelChange();
        SaveFile sf = SaveManager.GetCurrentSaveFile();
        // A null save file skips per-level restoration and only logs.
        if (sf != null) {
            if (SceneManager.GetActiveScene().name == "level_challenge") {
                LoadLevelDataForEnemies(sf);
            }
            HideAlreadyKilledBosses(sf);
            LoadLevelDataForChests(sf);
            LoadLevelDataForItemsOnFloor(sf);
            LoadLevelDataForDoors(sf);
            LoadLevelDataForBreakables(sf);
            LoadLevelDataForSkillStands(sf);

            LoadLevelDataForNotes(sf);
            LoadLevelDataForMaps(sf);
            
            LoadLevelDataForWells(sf);
            LoadLevelDataForSkullGemLock(sf);
            LoadLevelDataForRecipes(sf);
        }
        else {
            Debug.Log("SaveFile is missing!!");
        }

        ShowLevelTitle();
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        if (scene.name != "level1") {
            AddChatLine("<color=#ffcc00ff>" + LocalizationManager.GetTranslation("Dynamic/Enemies respawned!") + "</color>");
        }
        isLevelChangingInProgress = false;

        SetCompass();
        MinimapManager.instance.GenerateMap();
    }

    /// <summary>
    /// Despite the name, nothing is hidden. Each killed entry whose name contains "Boss" and still
    /// exists under "Enemies" gets dropPercentage and additionalDropsPercentage set to 5.
    /// </summary>
    private void HideAlreadyKilledBosses(SaveFile saveFile) {
        if (!saveFile.levelData.ContainsKey(SceneManager.GetActiveScene().name)) return;
        
        foreach (string k in saveFile.levelData[SceneManager.GetActiveScene().name].killedEnemies) {
            if (k.Contains("Boss")) {
                Transform enemy = GameObject.Find("Enemies").transform.Find(k);
                if (enemy) {
                    enemy.GetComponent<BaseEnemy>().dropPercentage = 5;
                    enemy.GetComponent<BaseEnemy>().additionalDropsPercentage = 5;
                }
            }
        }
    }

    
    /// <summary>
    /// Marks the skill found and announces it in the chat and in a 4-second overlay.
    /// </summary>
    public void SkillPickedUp(int skillId) {
        skillManager.AddSkillToFound(skillId);
        Skill skill = skillManager.GetSkillById(skillId);
        AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You found x ability"), skill.name));
        ShowOverlayInfoText(string.Format(LocalizationManager.GetTranslation("Dynamic/You found x ability"), skill.name), 4f);
    }
    
    /// <summary>
    /// Runs after every Awake. It sets the drag threshold, hides the remaining panels, starts
    /// ambient audio and builds the inventory slots and trader slots.
    /// </summary>
    private void Start() {
        SetDragTreshold();        
        AddChatLine(LocalizationManager.GetTranslation("Dynamic/Welcome to Moonshades") + " " + Application.version);
        inventoryPanel.SetActive(false);        
        npcPanel.SetActive(false);
        npcTalkPanel.SetActive(false);
        teleportPanel.SetActive(false);
        mainMenuPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        questPanel.SetActive(false);
        mapsTabOverlayGo.SetActive(false);
        audioManager.PlayAmbientMusic();
        audioManager.PlayAmbientTorch();
        inventoryManager.BuildInventorySlots();
        npcInventoryManager.BuildSlots();
    }

    /// <summary>
    /// The threshold is the larger of 6 and 6 × dpi / 160. At 480 dpi that is 18 pixels; when
    /// Screen.dpi reports 0, the threshold stays at 6.
    /// </summary>
    private void SetDragTreshold() {
        float dragThresholdCM = 6;
        EventSystem.current.pixelDragThreshold = Mathf.Max((int)(dragThresholdCM), (int)(dragThresholdCM * Screen.dpi / 160f));
    }

    private void FixedUpdate() {
    }

    private void Update() {
    }

    public bool IsDetectHiddenDoorsBuffActive() {
        if (leftPlayerManager.IsDetectHiddenStatusEffectActive() || rightPlayerManager.IsDetectHiddenStatusEffectActive()) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The start value of 1 is always overwritten. A skill id missing from the chosen dictionary
    /// throws instead of returning it.
    /// </summary>
    public int getLevelForSkill(int skillId, string playerPosition) {
        int skillLevel = 1;
        if (playerPosition == "left") {
            skillLevel = leftPlayerSkillLevels[skillId];
        }
        else {
            skillLevel = rightPlayerSkillLevels[skillId];
        }
        return skillLevel;
    }

    public Skill getSkillForSlot(int slotId, string playerPosition) {
        Skill skill;
        if (playerPosition == "left") {
            skill = leftPlayerSkillSlots[slotId];
        }
        else {
            skill = rightPlayerSkillSlots[slotId];
        }
        return skill;
    }

    public void HealAllPlayer(float healAmount) {
        leftPlayerManager.AddHp(healAmount);
        rightPlayerManager.AddHp(healAmount);
    }

    public void DamageAllPlayer(float damage) {
        leftPlayerManager.Hurt(damage);
        rightPlayerManager.Hurt(damage);
    }

    public void DamageAllPlayerForPercentage(float percentage) {
        leftPlayerManager.HurtPercentage(percentage);
        rightPlayerManager.HurtPercentage(percentage);
    }

    /// <summary>
    /// With both heroes alive and their distances to the enemy within 2 units of each other, a coin
    /// flip picks the target; 3.0 against 4.5 is random, while 3.0 against 6.0 hits the left hero.
    /// Exact ties beyond that margin go to the left hero. With one dead, the other is hit; with
    /// both dead, the right hero's Hurt is still called. Returns whatever Hurt reports.
    /// </summary>
    public bool DamageClosestPlayer(float damage, Transform enemyTransform) {
        float dist1 = Vector3.Distance(enemyTransform.position, leftPlayer.transform.position);
        float dist2 = Vector3.Distance(enemyTransform.position, rightPlayer.transform.position);
        bool hurtSuccess = false;

        if (!leftPlayerManager.IsDead() && !rightPlayerManager.IsDead()) {
            if (Mathf.Abs(dist1 - dist2) < 2f) {
                if (UnityEngine.Random.Range(0, 2) == 0) {
                    hurtSuccess = leftPlayerManager.Hurt(damage);
                }
                else {
                    hurtSuccess = rightPlayerManager.Hurt(damage);
                }
            }
            else {
                if (dist1 <= dist2) {
                    hurtSuccess = leftPlayerManager.Hurt(damage);
                }
                else {
                    hurtSuccess = rightPlayerManager.Hurt(damage);
                }
            }
        }
        else {
            if (!leftPlayerManager.IsDead()) {
                hurtSuccess = leftPlayerManager.Hurt(damage);
            }
            else {
                hurtSuccess = rightPlayerManager.Hurt(damage);
            }
        }
        return hurtSuccess;
    }

    public void AddEnemyToInSight(BaseEnemy enemy) {
        if (!enemiesInSight.Contains(enemy)) {
            enemiesInSight.Add(enemy);
        }
    }

    public void RemoveEnemyFromInSight(BaseEnemy enemy) {
        if (enemiesInSight.Contains(enemy)) {
            enemiesInSight.Remove(enemy);
        }
    }

    /// <summary>
    /// The angle is measured from the point one unit above the party. A new enemy is added only
    /// when under maxAngleToAttack. An enemy already listed is removed only when over it, so
    /// exactly 90 degrees leaves the list unchanged.
    /// </summary>
    public void AddEnemyToAttackRange(BaseEnemy enemy) {
        if (!enemiesInAttackRange.Contains(enemy)) {
            if (Vector3.Angle(enemy.transform.position - (playerPrefab.transform.position + new Vector3(0f, 1f, 0f)), playerPrefab.transform.forward) < maxAngleToAttack) {
            enemiesInAttackRange.Add(enemy);    
            }
        }
        else {
            if (Vector3.Angle(enemy.transform.position - (playerPrefab.transform.position + new Vector3(0f, 1f, 0f)), playerPrefab.transform.forward) > maxAngleToAttack) {
            RemoveEnemyFromAttackRange(enemy);
            }
        }
    }

    public void RemoveEnemyFromAttackRange(BaseEnemy enemy) {
        if (enemiesInAttackRange.Contains(enemy)) {
            enemiesInAttackRange.Remove(enemy);
        }
    }

    /// <summary>
    /// Checks every object tagged "enemy" in FindGameObjectsWithTag order, not nearest first. Each
    /// living one within 4.5 units is damaged until maxEnemyCountToDamage hits have landed. With
    /// the default of 3 and five enemies in range, only the first three found are hurt.
    /// </summary>
    public void DealDamageToAllEnemiesInRangeFromPosition(Vector3 spellPosition, float damage, Skill skill, int maxEnemyCountToDamage = 3) {
        GameObject[] allEnemy = GameObject.FindGameObjectsWithTag("enemy");
        if (allEnemy.Length > 0) {
            int count = 0;
            foreach (GameObject enemy in allEnemy) {
                if (Vector3.Distance(spellPosition, enemy.transform.position) < 4.5f && !enemy.GetComponent<BaseEnemy>().isDead) {
                    enemy.GetComponent<BaseEnemy>().Hurt(damage, skill, true, false, true);
                    count++;
                }
                if (count >= maxEnemyCountToDamage) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Iterates a copy made with ToList, so Hurt can change enemiesInAttackRange without breaking
    /// the loop. Up to maxEnemyCountToDamage enemies are hit, in the order they entered range.
    /// </summary>
    public void DealDamageToAllEnemiesInRange(float damage, Skill skill, int maxEnemyCountToDamage = 3) {
        int count = 0;
        foreach (BaseEnemy be in enemiesInAttackRange.ToList()) {
            be.Hurt(damage, skill, true, false, true);
            count++;
            if (count >= maxEnemyCountToDamage) {
                break;
            }
        }
    }

    /// <summary>
    /// Returns false and deals nothing when no enemy is in attack range.
    /// </summary>
    public bool DealDamageToClosestEnemyInRange(float damage, Transform attackingPlayerTransform, Skill skill, bool isCritical = false) {
        bool hit = false;
        BaseEnemy be = GetClosestEnemy(attackingPlayerTransform);

        if (be != null) {
            hit = true;
            be.Hurt(damage, skill, true, isCritical, true);
        }
        return hit;
    }

    private Transform GetClosestEnemyInSightOrCollider() {
        Transform tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = playerPrefab.transform.position;
        foreach (BaseEnemy be in enemiesInSight) {
            float dist = Vector3.Distance(be.gameObject.transform.position, currentPos);
            if (dist < minDist) {
                tMin = be.transform;
                minDist = dist;
            }
        }
        if (tMin == null) {
            float distt = 100f;
            RaycastHit hit;
            if (Physics.Raycast(playerPrefab.transform.position+new Vector3(0f,1f,0f), this.transform.forward,  out hit, distt)) {
                if (hit.collider.tag == "wall") {
                    tMin = hit.transform;
                }
                Debug.DrawRay(playerPrefab.transform.position+new Vector3(0f,1f,0f), this.transform.forward * distt, Color.green);
            }
        }
        return tMin;
    }

    /// <summary>
    /// The raycast mask covers layers 9 and 10, which the local names call the left and right
    /// player layers: (1 &lt;&lt; 9) | (1 &lt;&lt; 10) = 1536. Only an enemy closer than the
    /// current best, within 65 degrees of the party's forward, and whose ray within 30 units hits a
    /// collider tagged "enemy", replaces the best. Returns null when none qualifies.
    /// </summary>
    public GameObject GetClosestEnemyGameObjectInSight() {
        int leftPlayerLayer = 9;
        int rightPlayerLayer = 10;
        int layerMaskLeft = 1 << leftPlayerLayer;
        int layerMaskRight = 1 << rightPlayerLayer;
        int combinedLayerMask = layerMaskLeft | layerMaskRight;

        float minDist = Mathf.Infinity;
        GameObject goMin = null;
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
        foreach (GameObject go in enemies) {
            float dist = Vector3.Distance(playerPrefab.transform.position, go.transform.position);
            if (dist < minDist) {
                Vector3 diff = go.transform.position+new Vector3(0f,1f,0f) - playerPrefab.transform.position;
                if (Vector3.Angle(diff, playerPrefab.transform.forward) <= 65f) {
                    RaycastHit hit;
                    if (Physics.Raycast(playerPrefab.transform.position, diff, out hit, 30.0F, combinedLayerMask)) {
                        if (hit.collider.tag == "enemy") {
                            minDist = dist;
                            goMin = go;
                        }
                    }
                }
            }
        }
        return goMin;
    }

    /// <summary>
    /// Nearest enemy in enemiesInAttackRange to the given transform. Ties keep the earlier entry,
    /// and an empty list returns null.
    /// </summary>
    public BaseEnemy GetClosestEnemy(Transform playerTransform) {
        BaseEnemy tMin = null;
        float minDist = Mathf.Infinity;
        Vector3 currentPos = playerTransform.position;
        foreach (BaseEnemy go in enemiesInAttackRange) {
            if (go.gameObject != null) {
                float dist = Vector3.Distance(go.gameObject.transform.position, currentPos);
                if (dist < minDist) {
                    tMin = go;
                    minDist = dist;
                }
            }
        }
        return tMin;
    }

    /// <summary>
    /// Holds at most 10 rows, and the oldest is dropped when an eleventh arrives.
    /// </summary>
    private List<string> chatRows = new List<string>();

    /// <summary>
    /// The window text is rebuilt from all rows with each row preceded by a newline; rows "a" and
    /// "b" give "\na\nb".
    /// </summary>
    public void AddChatLine(string line) {
        if (chatRows.Count >= 10) {
            chatRows.RemoveAt(0);
        }
        chatRows.Add(line);
        string fuloSorok = "";
        foreach (string sor in chatRows) {
            fuloSorok = fuloSorok + "\n" + sor;
        }
        chatWindowText.text = fuloSorok;
    }

    /// <summary>
    /// Raycasts the UI at the current mouse or touch position through the EventSystem. Any hit at
    /// all counts as over the UI.
    /// </summary>
    public bool IsPointerOverUIObject() {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    public void OnApplicationQuit() {
    }

    /// <summary>
    /// New ids go to the front and repeats are ignored. The same rule applies to the picked-up
    /// notes and the two map lists below.
    /// </summary>
    public void NoteFound(int id) {
        if (!foundNotes.Contains(id)) {
            foundNotes.Insert(0, id);
        }
    }

    public void NotePickedUp(int id) {
        if (!pickedUpNotes.Contains(id)) {
            pickedUpNotes.Insert(0, id);
        }
    }

    public void MapFound(string id) {
        if (!foundMaps.Contains(id)) {
            foundMaps.Insert(0, id);
        }
    }

    public void MapPickedUp(string id) {
        if (!pickedUpMaps.Contains(id)) {
            pickedUpMaps.Insert(0, id);
        }
    }

    /// <summary>
    /// Names are appended without duplicates to the list shared with the save file.
    /// </summary>
    public void ItemOnFloorPickedUp(string name) {
        if (!pickedUpItemsOnFloorAtCurrentLevel.Contains(name)) {
            pickedUpItemsOnFloorAtCurrentLevel.Add(name);
        }
    }

    public List<string> GetPickedUpItemsAtCurrentLevel() {
        return pickedUpItemsOnFloorAtCurrentLevel;
    }

    /// <summary>
    /// Completing the previous fade first runs its OnComplete, which deactivates the overlay, and
    /// only then is the overlay reactivated with the new text. Otherwise the old callback could
    /// hide the new message. The text stays for showTime seconds of unscaled time, then fades over
    /// 0.5 s.
    /// </summary>
    public void ShowOverlayInfoText(string text, float showTime = 2.5f) {
        if (overlayInfoTextTween2 != null) {
            overlayInfoTextTween2.Complete();
        }
        overlayInfoText.GetComponent<Text>().text = text;
        overlayInfoText.GetComponent<CanvasGroup>().alpha = 1f;
        overlayInfoText.SetActive(true);
        overlayInfoTextTween2 = overlayInfoText.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetUpdate(true).SetDelay(showTime).OnComplete(() => {
            overlayInfoText.SetActive(false);
        });
    }

    public void HideOverlayInfoText() {
        if (overlayInfoTextTween2 != null) {
            overlayInfoTextTween2.Complete();
        }
        overlayInfoText.SetActive(false);
    }
    
    /// <summary>
    /// Completing the first tween runs its OnComplete, which creates a new second tween. The second
    /// check then completes that one too, hiding the title before the new show starts. Timeline: 1
    /// s wait, 1 s fade in, 1.5 s hold, 0.5 s fade out, 4 s in total on scaled time. The active
    /// scene must have a level entry.
    /// </summary>
    public void ShowLevelTitle() {
        if (levelTilteTween != null) {
            levelTilteTween.Complete();
        }
        if (levelTilteTween2 != null) {
            levelTilteTween2.Complete();
        }
        Level levelById = levelManager.GetLevelById(SceneManager.GetActiveScene().name);
        levelTitle.GetComponent<Text>().text = LocalizationManager.GetTranslation("Level/" + levelById.id);
        levelTitle.GetComponent<CanvasGroup>().alpha = 0f;
        levelTitle.SetActive(true);
        levelTilteTween = levelTitle.GetComponent<CanvasGroup>().DOFade(1, 1f).SetDelay(1f).OnComplete(() => {
            levelTilteTween2 = levelTitle.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(1.5f).OnComplete(() => {
                levelTitle.SetActive(false);
            });
        });
    }

    /// <summary>
    /// Doubles the XP while the double-XP buff is active. Each living hero then rolls from xpAmount
    /// up to but not including the truncated xpAmount × 1.2, and adds the gemstone percentage. For
    /// 50 XP the roll is 50 to 59; a roll of 55 with 10% gemstones gives 55 + 5 = 60. For 4 XP both
    /// bounds are 4, so Random.Range returns 4.
    /// </summary>
    public void giveXpToPlayers(int xpAmount) {
        if (ConsumableBuffManager.instance.IsDoubleXpActive()) {
            xpAmount *= 2;
        }
        if (!leftPlayerManager.IsDead()) {
            int randomXp = UnityEngine.Random.Range(xpAmount, (int)((float)xpAmount * 1.2f));
            randomXp += (int)((float)randomXp * (leftPlayerManager.GetExperienceFromGemstones() / 100f));
            AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X got y experience points."), leftPlayerManager.stat.name, randomXp));
            leftPlayerManager.AddXp(randomXp);
        }
        if (!rightPlayerManager.IsDead()) {
            int randomXp = UnityEngine.Random.Range(xpAmount, (int)((float)xpAmount * 1.2f));
            randomXp += (int)((float)randomXp * (rightPlayerManager.GetExperienceFromGemstones() / 100f));
            AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X got y experience points."), rightPlayerManager.stat.name, randomXp));
            rightPlayerManager.AddXp(randomXp);
        }
    }

    /// <summary>
    /// CloseMainMenuPanel also unpauses time and audio when settings open from the menu. The slide
    /// to x = 0 runs on scaled time.
    /// </summary>
    public void OpenSettingsPanel() {
        settingsPanel.SetActive(true);
        CloseMainMenuPanel();
        settingsPanel.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.3f);
    }

    public void CloseSettingsPanel() {
        audioManager.UiCommonClick();
        settingsPanel.GetComponent<RectTransform>().DOAnchorPosX(-1360f, 0.3f).SetUpdate(true).OnComplete(() => {
            settingsPanel.SetActive(false);
        });
    }

    /// <summary>
    /// Maps dropdown indices 0, 1 and 2 to quality levels 0, 2 and 5. Any other value is still
    /// saved but changes nothing, and the second argument applies expensive changes as well.
    /// </summary>
    private void ChangeQuality(int value) {
        PlayerPrefs.SetInt("quality", value);
        if (value == 0) {
            QualitySettings.SetQualityLevel(0, true);
        }
        else if (value == 1) {
            QualitySettings.SetQualityLevel(2, true);
        }
        else if (value == 2) {
            QualitySettings.SetQualityLevel(5, true);
        }
    }

    /// <summary>
    /// Indices 0 to 3 map to 60, 50, 40 and 30 frames per second. Other values are saved but leave
    /// the target unchanged.
    /// </summary>
    private void ChangeFpsTarget(int value) {
        PlayerPrefs.SetInt("fpsTarget", value);
        if (value == 0) {
            Application.targetFrameRate = 60;
        }
        else if (value == 1) {
            Application.targetFrameRate = 50;
        }
        else if (value == 2) {
            Application.targetFrameRate = 40;
        }
        else if (value == 3) {
            Application.targetFrameRate = 30;
        }
    }

    /// <summary>
    /// Index 0 shows the FPS counter and 1 hides it.
    /// </summary>
    private void ChangeFpsDisplay(int value) {
        PlayerPrefs.SetInt("fpsDisplay", value);
        if (value == 0) {
            fpsDisplay.enabled = true;
        }
        else if (value == 1) {
            fpsDisplay.enabled = false;
        }
    }

    /// <summary>
    /// Index 0 unpauses audio and 1 pauses it. CloseMainMenuPanel reads the same key to decide
    /// whether to resume audio.
    /// </summary>
    private void ChangeAudio(int value) {
        PlayerPrefs.SetInt("audio", value);
        if (value == 0) {
            AudioListener.pause = false;
        }
        else if (value == 1) {
            AudioListener.pause = true;
        }
    }

    private void ChangeHeadMovement(int value) {
        PlayerPrefs.SetInt("headMovement", value);
        headMovement = value;
    }

    private void ChangeSwipeInverted(int value) {
        PlayerPrefs.SetInt("isSwipeInverted", value);
        isSwipeInverted = value;
    }

    /// <summary>
    /// Indices 0 to 6 map to English, Italian, Russian, French, Spanish, Portuguese and German.
    /// Other values are saved without switching.
    /// </summary>
    private void ChangeLanguage(int value) {
        PlayerPrefs.SetInt("language", value);
        if (value == 0) {
            LocalizationManager.CurrentLanguage = "English";
        }
        else if (value == 1) {
            LocalizationManager.CurrentLanguage = "Italian";
        }
        else if (value == 2) {
            LocalizationManager.CurrentLanguage = "Russian";
        }
        else if (value == 3) {
            LocalizationManager.CurrentLanguage = "French";
        }
        else if (value == 4) {
            LocalizationManager.CurrentLanguage = "Spanish";
        }
        else if (value == 5) {
            LocalizationManager.CurrentLanguage = "Portuguese";
        }
        else if (value == 6) {
            LocalizationManager.CurrentLanguage = "German";
        }
    }

    /// <summary>
    /// CloseInventoryPanel sets timeScale to 1, so the pause must come after it. The diary and
    /// notes text are rebuilt, and the map buttons are destroyed and recreated from foundMaps. A
    /// recognised tab name opens that tab; any other leaves whichever tab was last active. The
    /// fade-in runs on unscaled time.
    /// </summary>
    public void OpenQuestPanel(string tab = "") {
        Analytics.CustomEvent("OpenTabsPanel");
        FloatingTextManager.instance.Hide();
        audioManager.UiCommonClick();
        CloseNpcTalkPanel();
        CloseInventoryPanel();
        Time.timeScale = 0f;
        questPanel.SetActive(true);
        questText.text = questManager.GetFullDiaryUntilId(foundDiaryEntries);
        notesText.text = noteManager.GetAllFound(foundNotes);
        foreach (Transform child in mapsTabContainerTransform) {
            GameObject.Destroy(child.gameObject);
        }
        foreach (string t in foundMaps) {
            GameObject go = Instantiate(mapsTabElementPrefabGo, mapsTabContainerTransform);
            go.GetComponent<MapsTabButtonUi>().level = t;
            go.GetComponent<MapsTabButtonUi>().SetText(LocalizationManager.GetTranslation("Level/"+levelManager.GetLevelById(t).id));
        }
        
        DailyDungeonManagerUi.instance.UpdateElements();
        ProceduralChallengeManager.instance.OpenTab();
        
        if (tab == "scrolls") {
            OpenScrollsTab();
        }
        if (tab == "gems") {
            OpenIapTab();
        }
        if (tab == "dailyDungeons") {
            OpenDailyDungeonsTab();
        }
        if (tab == "proceduralDungeons") {
            OpenProceduralDungeonsTab();
        }
        if (tab == "notes") {
            OpenNotesTab();
        }
        questPanel.GetComponent<CanvasGroup>().alpha = 0f;
        questPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        questPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Unpauses before the scaled-time fade-out and parks the panel at x = -1280 when it ends. The
    /// artifact description is reset so the next visit starts with the hint.
    /// </summary>
    public void CloseQuestPanel() {
        audioManager.UiCommonClick();
        Time.timeScale = 1f;
        questPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            questPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280f, 0f);
            questPanel.SetActive(false);
        });
        artifactDescriptionText.text = LocalizationManager.GetTranslation("Dynamic/Click on the artifact for more info");
    }
    
    /// <summary>
    /// Notifies the player only the first time an id is found; the id goes to the front of the
    /// list.
    /// </summary>
    public void DiaryEntryFound(int id) {
        if (!foundDiaryEntries.Contains(id)) {
            foundDiaryEntries.Insert(0, id);
            AddChatLine("<color=#FFBF10ff>" + LocalizationManager.GetTranslation("Dynamic/New entry in the diary!") + "</color>");
            FloatingTextManager.instance.ShowText("<color=#FFBF10ff>" + LocalizationManager.GetTranslation("Dynamic/New entry in the diary!") + "</color>");
        }
    }
    
    /// <summary>
    /// Hides the other content tabs and shows the scrolls tab. The tab buttons are tweened in local
    /// space to x = 540 instead of the anchored positions the other tab methods use.
    /// </summary>
    public void OpenScrollsTab() {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        scrollsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        scrollsTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOLocalMoveX(540f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOLocalMoveX(540f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOLocalMoveX(540f, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Each tab method follows one pattern: hide the other content tabs, centre and show its own,
    /// and slide its button to x = -80 while the others go to -105, so the selected button sticks
    /// out. All slides use unscaled time because the quest panel pauses the game.
    /// </summary>
    public void OpenIapTab() {
        Analytics.CustomEvent("OpenIapTab");
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        scrollsTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        IAPManager.instance.UpdateGemsText();
        IAPManager.instance.UpdateLocalizedTexts();
        iapTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        iapTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
    }
    
    /// <summary>
    /// Also hides the daily-dungeon icon when this tab opens.
    /// </summary>
    public void OpenDailyDungeonsTab() {
        DailyDungeonManagerUi.instance.HideIcon();
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        scrollsTab.SetActive(false);
        iapTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        dailyDungeonsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        dailyDungeonsTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Also hides the daily-dungeon icon, then shows the procedural dungeons tab.
    /// </summary>
    public void OpenProceduralDungeonsTab() {
        DailyDungeonManagerUi.instance.HideIcon();
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        scrollsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        proceduralDungeonsTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// The notes text is rebuilt on each open, so notes found while the panel was shut appear.
    /// </summary>
    public void OpenNotesTab() {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        scrollsTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        notesText.text = noteManager.GetAllFound(foundNotes);
        notesTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        notesTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
    }
    
        
    public void OpenMapsTab() {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(false);
        scrollsTab.SetActive(false);
        notesTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        mapsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        mapsTab.SetActive(true);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Linear search of levelMapSprites by sprite name. Returns null when no sprite matches, and
    /// the overlay image then has no sprite.
    /// </summary>
    private Sprite GetMapTabSprite(string map) {
        foreach (Sprite s in levelMapSprites) {
            if (s.name == map) {
                return s;
            }
        }
        return null;
    }

    public void CloseGameMapOverlay() {
        mapsTabOverlayGo.SetActive(false);
    }

    /// <summary>
    /// The overlay fades in on unscaled time and blocks raycasts so clicks do not reach the tab
    /// underneath.
    /// </summary>
    public void ShowGameMap(string level) {
        mapsTabOverlayMapImage.sprite = GetMapTabSprite(level);
        mapsTabOverlayGo.GetComponent<CanvasGroup>().alpha = 0f;
        mapsTabOverlayGo.GetComponent<CanvasGroup>().blocksRaycasts = true;
        mapsTabOverlayGo.SetActive(true);
        mapsTabOverlayGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        mapsTabOverlayGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true);
    }

    public void OpenArtifactsTab() {
        audioManager.UiCommonClick();
        artifactsTab.SetActive(true);
        artifactsTab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        scrollsTab.SetActive(false);
        notesTab.SetActive(false);
        mapsTab.SetActive(false);
        iapTab.SetActive(false);
        dailyDungeonsTab.SetActive(false);
        proceduralDungeonsTab.SetActive(false);
        GameObject.Find("ProceduralDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("DailyDungeonsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("ArtifactsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-80f, 0.3f).SetUpdate(true);
        GameObject.Find("NotesTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("MapsTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
        GameObject.Find("IapTabButton").GetComponent<RectTransform>().DOAnchorPosX(-105f, 0.3f).SetUpdate(true);
    }

    public void AddGems(int gems) {
        gemAmount += gems;
        IAPManager.instance.UpdateGemsText();
    }

    public void RemoveGems(int gems) {
        gemAmount -= gems;
        IAPManager.instance.UpdateGemsText();
    }

    public int GetCurrentGemAmount() {
        return gemAmount;
    }

    /// <summary>
    /// Stays visible until CloseOverlayInfoWithBg; a new message overwrites the text.
    /// </summary>
    public void ShowOverlayInfoWithBg(string text) {
        overlayInfoWithBg.SetActive(true);
        overlayInfoTextWithBgText.text = text;
        overlayInfoWithBg.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    public void CloseOverlayInfoWithBg() {
        audioManager.UiCommonClick();
        overlayInfoWithBg.SetActive(false);
    }

    public void OpenBetaEndPopup() {
        betaEndOverlay.SetActive(true);
        betaEndOverlay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
    }

    public void CloseBetaEndPopup() {
        audioManager.UiCommonClick();
        betaEndOverlay.SetActive(false);
    }

    /// <summary>
    /// Applies the death penalties, then saves, so the reduced XP and gold go into the save file
    /// before "level1" loads.
    /// </summary>
    public void RespawnAtBlacksmith() {
        SetCrashlyticsValues();
        dailyDungeonManager.RespawnAtBlacksmithCalled();
        leftPlayerManager.RemoveXpAfterDeath();
        rightPlayerManager.RemoveXpAfterDeath();
        inventoryManager.RemoveGoldAfterDeath();
        SaveManager.Save(this);
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
        isLevelChangingInProgress = true;
        SceneManager.sceneLoaded += SceneLoadedAfterRespawnAtBlacksmith;
        SceneManager.LoadScene("level1");
    }

    /// <summary>
    /// Sets local Y back to 2, undoing the sink to 0.2 from HandleGameOver while keeping x and z.
    /// </summary>
    public void ResetPlayerPrefab() {
        playerPrefab.transform.localPosition = new Vector3(playerPrefab.transform.localPosition.x, 2f, playerPrefab.transform.localPosition.z);
        SetCompass();
    }

    /// <summary>
    /// Restores a subset of level data, closes the game-over panel and revives both heroes. It
    /// places the party at "LevelStartPointForRespawn", with the coroutine repeating the placement
    /// one frame later. Facing uses the rounded yaw.
    /// </summary>
    private void SceneLoadedAfterRespawnAtBlacksmith(Scene newScene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedAfterRespawnAtBlacksmith;

        ResetPlayerPrefab();
        
        SaveFile sf = SaveManager.GetCurrentSaveFile();
        levelManager.currentSaveFile = sf;
        levelManager.AddLevelData();
        LoadLevelDataForChests(sf);
        LoadLevelDataForItemsOnFloor(sf);
        LoadLevelDataForDoors(sf);
        LoadLevelDataForBreakables(sf);
        LoadLevelDataForMaps(sf);
        LoadLevelDataForRecipes(sf);

        CloseGameOverPanel();
        
        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);
        
        audioManager.Resurrect();
        isGameOver = false;
        leftPlayerManager.Respawn();
        rightPlayerManager.Respawn();

        AddChatLine("<color=#FF0000FF>" + LocalizationManager.GetTranslation("Dynamic/50 experience and 20 gold is lost.") + "</color>");

        GameObject startPoint = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        GridMovement pm = playerPrefab.transform.GetComponent<GridMovement>();
        pm.ClearColliders();
        if (Math.Round(startPoint.transform.eulerAngles.y) == 0) {
            pm.SetFacing(Facing.NORTH);
        }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 90) {
            pm.SetFacing(Facing.EAST);
        }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 180) {
            pm.SetFacing(Facing.SOUTH);
        }
        if (Math.Round(startPoint.transform.eulerAngles.y) == 270) {
            pm.SetFacing(Facing.WEST);
        }
        StartCoroutine("SetPlayerPositionAfterTeleport", startPoint);
        
        GuiManager.instance.UpdateInventoryCurrencyText();
        SetCompass();
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
    }

    /// <summary>
    /// Shows the message, records the artifact, then recolours the artifact images.
    /// </summary>
    public void ArtifactFound(int artifactId) {
        ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You got a new artifact!"));
        artifactManager.AddArtifactToFound(artifactId);
        InitArtifacts();
    }
    
    public void ShowArtifactDescription(int artifactId) {
        artifactDescriptionText.text = artifactManager.GetArtifactDescription(artifactId);
    }
    
    /// <summary>
    /// The sex of each hero chooses the list and avatarIndex chooses the sprite, and the same
    /// sprite goes to the portrait and to the ability-panel portrait.
    /// </summary>
    public void UpdateAvatars() {
        if (leftPlayerManager.stat.sex == Stat.Sex.MALE) {
            hero1AvatarImage.sprite = avatarSpriteArrayMale[leftPlayerManager.stat.avatarIndex];
            hero1AvatarImageAbility.sprite = avatarSpriteArrayMale[leftPlayerManager.stat.avatarIndex];
        }
        else {
            hero1AvatarImage.sprite = avatarSpriteArrayFemale[leftPlayerManager.stat.avatarIndex];
            hero1AvatarImageAbility.sprite = avatarSpriteArrayFemale[leftPlayerManager.stat.avatarIndex];
        }
        if (rightPlayerManager.stat.sex == Stat.Sex.MALE) {
            hero2AvatarImage.sprite = avatarSpriteArrayMale[rightPlayerManager.stat.avatarIndex];
            hero2AvatarImageAbility.sprite = avatarSpriteArrayMale[rightPlayerManager.stat.avatarIndex];
        }
        else {
            hero2AvatarImage.sprite = avatarSpriteArrayFemale[rightPlayerManager.stat.avatarIndex];
            hero2AvatarImageAbility.sprite = avatarSpriteArrayFemale[rightPlayerManager.stat.avatarIndex];
        }
    }
    
    /// <summary>
    /// The panel is refreshed for the left hero before the pause. Its fade-in uses unscaled time.
    /// </summary>
    public void OpenAbilitiesPanel() {
        FloatingTextManager.instance.Hide();
        HideOverlayInfoText();
        audioManager.UiCommonClick();
        abilityPanel.SetActive(true);
        RefreshAbilityPanel("left");
        Time.timeScale = 0f;

        abilityPanel.SetActive(true);
        abilityPanel.GetComponent<CanvasGroup>().alpha = 0f;
        abilityPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        abilityPanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetUpdate(true);
    }

    /// <summary>
    /// Unpauses before the scaled-time fade-out and clears any skill drag still in progress.
    /// </summary>
    public void CloseAbilitiesPanel() {
        audioManager.UiCommonClick();
        Time.timeScale = 1f;
        abilityPanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
            abilityPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(1350f, 0f);
            abilityPanel.SetActive(false);
        });
        skillManager.ClearDraggedSkill();
    }

    public void OpenNpcUpgradePanel() {
        GameObject.Find("NpcUpgradePanel").SetActive(true);
        GameObject.Find("InventoryBgNpc").SetActive(false);
    }

    /// <summary>
    /// Only the melee target list is reset here.
    /// </summary>
    public void ResetVariablesAfterLevelChange() {
        enemiesInAttackRange.Clear();
    }

    /// <summary>
    /// Refused while another scene change is pending. The gem is deducted before the save, so the
    /// saved balance already reflects the cost. With no gems a message is shown and nothing loads.
    /// </summary>
    public void BuyForGemTeleportToBlacksmith() {
        if (isLevelChangingInProgress) return;
        
        if (GetCurrentGemAmount() >= 1) {
            isLevelChangingInProgress = true;
            RemoveGems(1);
            SaveManager.Save(this);
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SceneManager.sceneLoaded += SceneLoadedAfterTeleportToBlacksmith;
            SceneManager.LoadScene("level1");
        }
        else {
            ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough gem."));
        }
    }
    
    /// <summary>
    /// The start point's yaw is compared exactly, without rounding, so a stored 89.99 matches no
    /// case here. The coroutine started afterwards rounds and snaps facing anyway. The quest panel
    /// is closed because this teleport is bought from it.
    /// </summary>
    private void SceneLoadedAfterTeleportToBlacksmith(Scene newScene, LoadSceneMode mode) {
        ResetBlacksmithInventory();
        SceneManager.sceneLoaded -= SceneLoadedAfterTeleportToBlacksmith;
        
        SaveFile sf = SaveManager.GetCurrentSaveFile();
        levelManager.currentSaveFile = sf;
        levelManager.AddLevelData();
        LoadLevelDataForChests(sf);
        LoadLevelDataForItemsOnFloor(sf);
        LoadLevelDataForDoors(sf);
        LoadLevelDataForBreakables(sf);

        CloseQuestPanel();
        
        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);

        GameObject startPoint = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        GridMovement pm = playerPrefab.transform.GetComponent<GridMovement>();
        pm.ClearColliders();
        if (startPoint.transform.eulerAngles.y == 0) {
            pm.SetFacing(Facing.NORTH);
        }
        if (startPoint.transform.eulerAngles.y == 90) {
            pm.SetFacing(Facing.EAST);
        }
        if (startPoint.transform.eulerAngles.y == 180) {
            pm.SetFacing(Facing.SOUTH);
        }
        if (startPoint.transform.eulerAngles.y == 270) {
            pm.SetFacing(Facing.WEST);
        }
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        StartCoroutine("SetPlayerPositionAfterTeleport", startPoint);
        SetCrashlyticsValues();
        MinimapManager.instance.GenerateMap();
    }
    
    /// <summary>
    /// Reloads "level1" only when the input field's text equals the fixed code, and saves nothing
    /// first.
    /// </summary>
    public void Unstuck() {
        if (GameObject.Find("UnstuckCodeInput").GetComponent<InputField>().text == "5821") {
            GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().FinishMovingImmediately();
            GameObject.Find("LoadingText").GetComponent<Text>().enabled = true;
            SceneManager.sceneLoaded += SceneLoadedAfterUnstuck;
            SceneManager.LoadScene("level1");
        }
    }

    /// <summary>
    /// Each press with the fixed code in the input field adds one item with id 9002; repeated
    /// presses add more.
    /// </summary>
    public void FixNetherChamberKey() {
        if (GameObject.Find("NetherChamberFixInput").GetComponent<InputField>().text == "7796") {
            inventoryManager.AddItemById(9002);
            inventoryManager.UpdateInventory();
        }
    }

    /// <summary>
    /// Same placement as the gem teleport, using exact yaw comparison followed by the snapping
    /// coroutine. The main menu panel is closed, which also unpauses time and audio.
    /// </summary>
    private void SceneLoadedAfterUnstuck(Scene newScene, LoadSceneMode mode) {
        SceneManager.sceneLoaded -= SceneLoadedAfterUnstuck;

        ResetPlayerPrefab();

        SaveFile sf = SaveManager.GetCurrentSaveFile();
        levelManager.currentSaveFile = sf;
        levelManager.AddLevelData();
        LoadLevelDataForChests(sf);
        LoadLevelDataForItemsOnFloor(sf);
        LoadLevelDataForDoors(sf);
        LoadLevelDataForBreakables(sf);

        CloseMainMenuPanel();
        
        ResetVariablesAfterLevelChange();
        enemyInfoPanel.SetActive(false);

        GameObject startPoint = GameObject.Find("LevelStartPointForRespawn");
        playerPrefab.transform.position = new Vector3(startPoint.transform.position.x, playerPrefab.transform.position.y, startPoint.transform.position.z);
        playerPrefab.transform.rotation = startPoint.transform.rotation;
        GridMovement pm = playerPrefab.transform.GetComponent<GridMovement>();
        pm.ClearColliders();
        if (startPoint.transform.eulerAngles.y == 0) {
            pm.SetFacing(Facing.NORTH);
        }
        if (startPoint.transform.eulerAngles.y == 90) {
            pm.SetFacing(Facing.EAST);
        }
        if (startPoint.transform.eulerAngles.y == 180) {
            pm.SetFacing(Facing.SOUTH);
        }
        if (startPoint.transform.eulerAngles.y == 270) {
            pm.SetFacing(Facing.WEST);
        }
        SetCompass();
        StartCoroutine("SetPlayerPositionAfterTeleport", startPoint);
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
    }

    /// <summary>
    /// A chapter counts as unlocked when the key "chapter{n}", for example "chapter2", holds 1 in
    /// ZPlayerPrefs.
    /// </summary>
    public bool IsChapterUnlocked(int chapter) {
        if (ZPlayerPrefs.GetInt("chapter" + chapter) == 1) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stores the unlock and saves immediately. The chapter's buy button, found by name, is then
    /// hidden, which requires it to be active at that moment.
    /// </summary>
    public void UnlockChapter(int chapter) {
        if (!IsChapterUnlocked(chapter)) {
            ZPlayerPrefs.SetInt("chapter" + chapter, 1);
            ZPlayerPrefs.Save();
            ShowOverlayInfoWithBg("Chapter " + chapter + " unlocked!");
            GameObject.Find("BuyChapter" + chapter + "Button").SetActive(false);
        }
    }

    /// <summary>
    /// Resurrects both heroes before refilling health and mana to their maximums.
    /// </summary>
    public void WellUsed() {
        leftPlayerManager.Resurrect();
        rightPlayerManager.Resurrect();
        leftPlayerManager.AddHp(leftPlayerManager.stat.maxHealthPoints);
        rightPlayerManager.AddHp(rightPlayerManager.stat.maxHealthPoints);
        leftPlayerManager.AddMana(leftPlayerManager.stat.maxManaPoints);
        rightPlayerManager.AddMana(rightPlayerManager.stat.maxManaPoints);
    }

    /// <summary>
    /// DOKill stops any running slide, so toggling mid-animation replaces it. Hiding slides to x =
    /// 500 and then deactivates; showing activates first and slides to x = 0.
    /// </summary>
    public void ToggleChatWindow() {
        if (chatWindowGo.activeSelf) {
            chatWindowGo.GetComponent<RectTransform>().DOKill();
            chatWindowGo.GetComponent<RectTransform>().DOAnchorPosX(500f, 0.4f).SetEase(Ease.InQuad).OnComplete(() => {
                chatWindowGo.SetActive(false);
            });
        }
        else {
            chatWindowGo.SetActive(true);
            chatWindowGo.GetComponent<RectTransform>().DOKill();
            chatWindowGo.GetComponent<RectTransform>().DOAnchorPosX(0f, 0.4f).SetEase(Ease.OutQuad).OnComplete(() => {
            });

        }
    }

    /// <summary>
    /// God mode depends only on the left hero's name matching the fixed string.
    /// </summary>
    public bool IsGodModeActive() {
        if (leftPlayerManager.stat.name == "GodModeHero0000") {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Copies the party's yaw into the compass's z rotation and keeps its other axes; facing east
    /// at 90 degrees gives z = 90.
    /// </summary>
    public void SetCompass() {
        Transform playerTransform = GameObject.Find("PlayerPrefab").transform;
        Vector3 euler = compassGo.transform.eulerAngles;
        euler.z = playerTransform.eulerAngles.y;
        compassGo.transform.eulerAngles = euler;
    }
}
