using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// The level's GameManager without its scene-wide Awake, which needs the level's prefabs: the real
/// class, with what its Awake makes (the plain managers, the heroes, the skill slots and the NPCs)
/// built here from the objects they look up. Unity runs the Awake and Start of the most derived
/// class.
/// </summary>
public class TestGameManager : GameManager
{
    // GameManager's field, and the name of the scene object its Awake finds for it.
    public static readonly (string field, string name)[] lookups =
    {
        ("settingsPanel", "SettingsPanel"), ("buttonSkills", "ButtonSkills"), ("buttonQuest", "ButtonQuest"),
        ("buttonInventory", "ButtonInventory"), ("buttonMenu", "ButtonMenu"), ("scrollsTab", "ScrollsTab"), ("notesTab", "NotesTab"),
        ("mapsTab", "MapsTab"), ("iapTab", "IAPTab"), ("dailyDungeonsTab", "DailyDungeonsTab"),
        ("proceduralDungeonsTab", "ProceduralDungeonsTab"), ("artifactsTab", "ArtifactsTab"), ("artifactImage1", "ArtifactId1"),
        ("artifactImage2", "ArtifactId2"), ("artifactImage3", "ArtifactId3"), ("artifactDescriptionText", "ArtifactDescriptionText"),
        ("overlayInfoWithBg", "OverlayInfoTextWithBg"), ("overlayInfoTextWithBgText", "OverlayInfoTextWithBgText"),
        ("betaEndOverlay", "BetaEndOverlay"), ("enemyInfoPanel", "EnemyInfoPanel"), ("chatWindowText", "ChatWindowText"),
        ("chatWindowGo", "ChatWindowBg"), ("levelTitle", "LevelTitle"), ("overlayInfoText", "OverlayInfoText"),
        ("abilityPanelAbilities", "AbilityPanelAbilities"), ("mainMenuPanel", "MainMenuPanel"), ("inventoryPanel", "InventoryPanel"),
        ("leftSheetGO", "LeftSheet"), ("rightSheetGO", "RightSheet"), ("gameOverPanel", "GameOverPanel"),
        ("teleportPanel", "TeleportPanel"), ("teleportPanelContent", "TeleportPanelContent"), ("blacksmithPanel", "BlacksmithPanel"),
        ("npcPanel", "NpcPanel"), ("npcPanelMessage", "NpcPanelMessageText"), ("npcTalkPanel", "NPCTalkPanel"),
        ("npcTalkPanelText", "NPCTalkText"), ("npcTalkTradeButton", "NpcTalkPanelTradeButton"),
        ("npcTalkPanelNextButton", "NpcTalkPanelNextButton"), ("npcTalkSideQuestsButton", "NpcTalkPanelSideQuestsButton"),
        ("questPanel", "QuestPanel"), ("questText", "QuestText"), ("notesText", "NotesText"),
        ("mapsTabContainerTransform", "MapsTabContainer"), ("hero1AvatarImage", "Hero1AvatarImage"),
        ("hero2AvatarImage", "Hero2AvatarImage"), ("hero1AvatarImageAbility", "AbilityPanelLeftAvatar"),
        ("hero2AvatarImageAbility", "AbilityPanelRightAvatar"), ("abilityPanel", "AbilityPanel"),
        ("abilitySlotsLeft", "AbilitySlotsLeft"), ("abilitySlotsRight", "AbilitySlotsRight"),
        ("abilityPanelPointsText", "AbilityPanelPointsText"), ("compassGo", "Compass"), ("mapsTabOverlayGo", "MapsTabOverlayPanel"),
        ("mapsTabOverlayMapImage", "MapsTabOverlayPanelImage")
    };

    public static FieldInfo Field(string name)
    {
        return typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        playerPrefab = GameObject.Find("PlayerPrefab");
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        foreach ((string field, string name) in lookups)
        {
            FieldInfo f = Field(field);
            GameObject go = GameObject.Find(name);
            f.SetValue(this, f.FieldType == typeof(GameObject) ? go : (object)go.GetComponent(f.FieldType));
        }
        enemyInfoPanelName = enemyInfoPanel.transform.Find("EnemyName").GetComponent<Text>();
        enemyInfoPanelHpBar = enemyInfoPanel.transform.Find("EnemyHpBarBg").Find("EnemyHpBar").GetComponent<Image>();
        enemyInfoPanelAdditionalInfo = enemyInfoPanel.transform.Find("AdditionalInfo").GetComponent<Text>();
        leftPlayer = playerPrefab.transform.Find("LeftPlayer").gameObject;
        rightPlayer = playerPrefab.transform.Find("RightPlayer").gameObject;
        leftPlayerManager = leftPlayer.GetComponent<LeftPlayer>();
        rightPlayerManager = rightPlayer.GetComponent<RightPlayer>();
        audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();

        itemManager = new ItemManager();
        inventoryManager = new InventoryManager();
        npcInventoryManager = new NpcInventoryManager();
        characterSheetManager = new CharacterSheetManager();
        skillManager = new SkillManager(this);
        levelManager = new LevelManager(this, SaveManager.GetCurrentSaveFile());
        questManager = new QuestManager(this);
        noteManager = new NoteManager();
        sideQuestManager = new SideQuestManager();
        iAPBuffManager = new IAPBuffManager(this);
        artifactManager = new ArtifactManager();
        iapElementManager = new IAPElementManager();
        dailyDungeonManager = new DailyDungeonManager();

        for (int i = 1; i <= 8; i++)
        {
            leftPlayerSkillSlots.Add(i, i == 2 ? new BasicMeleeAttack(this) : null);
            rightPlayerSkillSlots.Add(i, i == 1 ? new BasicMeleeAttack(this) : null);
        }
        npcBlacksmith = new Blacksmith(this);
        npcGuardAtLevel3 = new GuardAtLevel3(this);
        npcGuardAtLevel1 = new GuardAtLevel1(this);
        npcGuardAtLevel9 = new GuardAtLevel9(this);
        luckyChestVendor = new LuckyChestVendor(this);

        var atlas = (SpriteAtlas)Resources.Load("avatarAtlas");
        var avatars = new Sprite[atlas.spriteCount];
        atlas.GetSprites(avatars);
        ((List<Sprite>)Field("avatarSpriteArrayMale").GetValue(this)).AddRange(avatars.Where(a => a.name.Contains("m_")));
        ((List<Sprite>)Field("avatarSpriteArrayFemale").GetValue(this)).AddRange(avatars.Where(a => !a.name.Contains("m_")));

        foreach (string panel in new[] { "settingsPanel", "overlayInfoWithBg", "betaEndOverlay", "enemyInfoPanel", "levelTitle", "overlayInfoText", "teleportPanel", "abilityPanel" })
        {
            ((GameObject)Field(panel).GetValue(this)).SetActive(false);
        }
    }

    private void Start()
    {
        foreach (string panel in new[] { "inventoryPanel", "npcPanel", "npcTalkPanel", "mainMenuPanel", "gameOverPanel", "questPanel", "mapsTabOverlayGo" })
        {
            ((GameObject)Field(panel).GetValue(this)).SetActive(false);
        }
    }
}

/// <summary>
/// Builds a level scene as far as the jobs under test look things up: the objects found by name,
/// the managers with the references their inspectors hold, and the prefabs they instantiate.
/// </summary>
public static class World
{
    private static readonly string[] effects =
    {
        "Proj01_arrow_left", "Proj01_arrow_right", "Proj01_fire_left", "Proj01_fire_right", "Proj01_lightning_left",
        "Proj01_lightning_right", "SubShield01_heal_globe_left", "SubShield01_heal_globe_right", "SubShield01_sonic_globe",
        "Blast01_lightning", "Effect01", "ShieldLeft", "ShieldRight"
    };

    private static GameObject prefabs;

    /// <summary>Loads the named level scene, built by this world plus what the test adds, and runs its first frame.</summary>
    public static TestGameManager Load(string scene = "level1", Action addToScene = null)
    {
        Engine.RegisterScene(scene, () =>
        {
            Build();
            addToScene?.Invoke();
        });
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Step();
        return (TestGameManager)GameManager.instance;
    }

    // The parts a level scene holds that live on through later loads (GameManager, the party, the
    // audio and the canvas with GuiManager and the other UI managers) are built with the first level.
    private static void Build()
    {
        if (GameManager.instance)
        {
            return;
        }
        GameManager gm = new GameObject("GameManager").AddComponent<TestGameManager>();
        // The art is missing: the item and skill atlases hold no sprites.
        gm.itemsAtlas = new SpriteAtlas();
        gm.skillsAtlas = new SpriteAtlas();
        MainMenuScene.BuildAudioManager();

        GameObject player = new GameObject("PlayerPrefab", typeof(GridMovement));
        Child(player, "Main Camera", typeof(Camera)).tag = "MainCamera";
        Child(player, "LeftPlayer", typeof(LeftPlayer));
        Child(player, "RightPlayer", typeof(RightPlayer));
        Child(player, "Arc_180Left", typeof(ParticleSystem), typeof(BasicMeleeAttackEffect));
        Child(player, "Arc_180Right", typeof(ParticleSystem), typeof(BasicMeleeAttackEffect));
        foreach (string effect in effects)
        {
            Child(player, effect, typeof(ParticleSystem), typeof(SpellProjectile));
        }

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        Child(canvas, "EventSystem", typeof(EventSystem));
        prefabs = Child(canvas, "Prefabs");
        prefabs.SetActive(false);
        foreach ((string field, string name) in TestGameManager.lookups)
        {
            Type type = TestGameManager.Field(field).FieldType;
            Child(canvas, name, type == typeof(GameObject) ? new[] { typeof(CanvasGroup) } : type == typeof(Transform) ? new Type[0] : new[] { type });
        }
        GameObject.Find("LevelTitle").AddComponent<Text>();
        GameObject.Find("OverlayInfoText").AddComponent<Text>();
        foreach (string artifact in new[] { "ArtifactId1", "ArtifactId2", "ArtifactId3" })
        {
            GameObject.Find(artifact).AddComponent<Image>();
        }
        GameObject enemyInfo = GameObject.Find("EnemyInfoPanel");
        Child(enemyInfo, "EnemyName", typeof(Text));
        Child(Child(enemyInfo, "EnemyHpBarBg"), "EnemyHpBar", typeof(Image));
        Child(enemyInfo, "AdditionalInfo", typeof(Text));
        Child(GameObject.Find("InventoryPanel"), "InventorySlots");
        Child(canvas, "InventoryDragElement", typeof(Image), typeof(InventoryDragElement));
        Child(canvas, "InventoryVerticalSlotsNpc");
        Child(canvas, "SkillDragElement", typeof(Image));
        Child(canvas, "FloatingTextManagerTextGo", typeof(TextMeshProUGUI), typeof(CanvasGroup));
        foreach (string sheet in new[] { "LeftSheet", "RightSheet" })
        {
            Child(GameObject.Find(sheet), "PlayerName", typeof(Text));
            Child(GameObject.Find(sheet), "Stats", typeof(Text));
        }
        foreach (string hero in new[] { "Hero1", "Hero2" })
        {
            Child(canvas, hero + "CastBarPanel");
            foreach (string image in new[] { "HpBar", "ManaBar", "CastBar", "Dead", "Blood", "LevelUp" })
            {
                Child(canvas, hero + image, typeof(Image));
            }
            foreach (string text in new[] { "HpText", "ManaText", "DamageAmountText" })
            {
                Child(canvas, hero + text, typeof(TextMeshProUGUI));
            }
        }
        for (int i = 1; i <= 8; i++)
        {
            foreach (string side in new[] { "Left", "Right" })
            {
                GameObject slot = Child(canvas, "AttackButtonSlot" + i + side);
                Child(slot, "SkillImage", typeof(Image));
                Child(slot, "CooldownBg", typeof(Image));
                Child(slot, "CooldownText", typeof(Text));
                AttackButton button = slot.AddComponent<AttackButton>();
                button.playerPosition = side.ToLower();
                button.slotPosition = i;
            }
        }

        GuiManager gui = canvas.AddComponent<GuiManager>();
        gui.statusEffectIconPrefab = Prefab<StatusEffectIcon>();
        gui.lootSelectPanelItemPrefab = Prefab<LootSelectPanelItem>();
        SideQuestManagerUi sideQuests = Manager<SideQuestManagerUi>(canvas);
        sideQuests.npcSideQuestButtonPrefabGo = Prefab<SideQuestButtonUi>();
        sideQuests.sideQuestRewardPrefabGo = Prefab<SideQuestItemRewardUi>();
        var managers = new List<MonoBehaviour>
        {
            gui, sideQuests, Manager<FloatingTextManager>(canvas), Manager<DamageTextManager>(canvas),
            Manager<StorageChestManager>(canvas), Manager<MagicForgeManager>(canvas), Manager<IAPManager>(canvas),
            Manager<ProceduralChallengeManager>(canvas), Manager<DailyDungeonManagerUi>(canvas), Manager<MinimapManager>(canvas)
        };
        ((StorageChestManager)managers[4]).storageChestElementPrefab = Prefab<StorageChestElement>();
        ((MagicForgeManager)managers[5]).recipesPanelRecipeButtonPrefabGo = Prefab<RecipesPanelButtonUi>();
        ((IAPManager)managers[6]).iapElementPrefab = Prefab<IAPElementUi>();
        ((ProceduralChallengeManager)managers[7]).proceduralDungeonElementPrefab = Prefab<ProceduralDungeonTabElementUi>();
        ((DailyDungeonManagerUi)managers[8]).dailyDungeonElementPrefab = Prefab<DailyDungeonTabElementUi>();
        foreach (MonoBehaviour manager in managers)
        {
            Inspector.Wire(manager);
        }
        Inspector.Wire(player.GetComponent<GridMovement>());
    }

    /// <summary>A manager on an object of its own name; its inspector references are set once all managers exist.</summary>
    public static T Manager<T>(GameObject parent) where T : MonoBehaviour
    {
        return Child(parent, typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>A prefab asset: a template that is never in play itself, whose copies are.</summary>
    public static GameObject Prefab<T>() where T : MonoBehaviour
    {
        GameObject go = Child(prefabs, typeof(T).Name, typeof(T));
        Inspector.Wire(go.GetComponent<T>());
        return go;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent.transform is RectTransform || Array.IndexOf(components, typeof(Canvas)) >= 0)
        {
            go.AddComponent<RectTransform>();
        }
        go.transform.SetParent(parent.transform);
        return go;
    }
}
