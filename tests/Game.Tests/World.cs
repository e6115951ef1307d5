/*
 * Builds just enough of a level scene for the tests: the named canvas objects and children that
 * the game's scripts look up, the managers with their inspector references set by Inspector.Wire,
 * inactive templates registered as resources, and empty clips and atlases. Load registers a
 * builder for the scene, loads it and runs two frames. Build makes the Enemies holder on every
 * load, but returns before the rest when a GameManager already exists, since that object, the
 * party and the canvas carry over between loads. Enemy, Press, Equip, Chat and Overlay are
 * shortcuts that the test files use to set up and read the scene.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builds a level scene as far as the jobs under test look things up: the objects the level's
/// scripts find by name, the managers with the references their inspectors hold, the prefabs they
/// instantiate, and blank art where the inspectors hold clips and atlases. The GameManager, the
/// party, the audio and the canvas with the UI managers live on through later loads, as in the game.
/// </summary>
public static class World
{
    // The canvas objects found by name, with the component each is read as (none: a panel).
    private static readonly (string name, Type component)[] named =
    {
        ("SettingsPanel", null), ("ButtonSkills", null), ("ButtonQuest", null), ("ButtonInventory", null), ("ButtonMenu", null),
        ("ScrollsTab", null), ("NotesTab", null), ("MapsTab", null), ("IAPTab", null), ("DailyDungeonsTab", null),
        ("ProceduralDungeonsTab", null), ("ArtifactsTab", null), ("ArtifactId1", typeof(Image)), ("ArtifactId2", typeof(Image)),
        ("ArtifactId3", typeof(Image)), ("ArtifactDescriptionText", typeof(Text)), ("OverlayInfoTextWithBg", null),
        ("OverlayInfoTextWithBgText", typeof(TextMeshProUGUI)), ("BetaEndOverlay", null), ("EnemyInfoPanel", null),
        ("ChatWindowBg", null), ("ChatWindowText", typeof(Text)), ("LevelTitle", typeof(Text)), ("OverlayInfoText", typeof(Text)),
        ("AbilityPanelAbilities", null), ("MainMenuPanel", null), ("InventoryPanel", null), ("LeftSheet", null), ("RightSheet", null),
        ("GameOverPanel", null), ("TeleportPanel", null), ("TeleportPanelContent", null), ("BlacksmithPanel", null), ("NpcPanel", null),
        ("NpcPanelMessageText", typeof(Text)), ("NPCTalkPanel", null), ("NPCTalkText", typeof(Text)),
        ("NpcTalkPanelTradeButton", null), ("NpcTalkPanelNextButton", null), ("NpcTalkPanelSideQuestsButton", null),
        ("QuestPanel", null), ("QuestText", typeof(Text)), ("NotesText", typeof(TextMeshProUGUI)), ("MapsTabContainer", null),
        ("Hero1AvatarImage", typeof(Image)), ("Hero2AvatarImage", typeof(Image)), ("AbilityPanel", null),
        ("AbilityPanelPointsText", typeof(Text)), ("Compass", null), ("MapsTabOverlayPanel", null),
        ("MapsTabOverlayPanelImage", typeof(Image)), ("InventoryDragElement", typeof(InventoryDragElement)),
        ("InventoryVerticalSlotsNpc", null), ("SkillDragElement", typeof(SkillDragElement)),
        ("FloatingTextManagerTextGo", typeof(TextMeshProUGUI)), ("LoadingText", typeof(Text)), ("ProceduralDungeonsTabButton", null),
        ("DailyDungeonsTabButton", null), ("ArtifactsTabButton", null), ("NotesTabButton", null), ("MapsTabButton", null),
        ("IapTabButton", null)
    };

    /// <summary>
    /// Each dropdown is made as a child of the settings panel.
    /// </summary>
    public static readonly string[] dropdowns =
    {
        "DropdownQuality", "DropdownFpsTarget", "DropdownFpsDisplay", "DropdownAudio", "DropdownHead", "DropdownSwipeInverted", "DropdownLanguage"
    };

    /// <summary>
    /// Names of effect objects made under the party, each with a particle system, a SpellProjectile
    /// and a trigger box that starts disabled.
    /// </summary>
    private static readonly string[] effects =
    {
        "Proj01_arrow_left", "Proj01_arrow_right", "Proj01_fire_left", "Proj01_fire_right", "Proj01_lightning_left",
        "Proj01_lightning_right", "SubShield01_heal_globe_left", "SubShield01_heal_globe_right", "SubShield01_sonic_globe",
        "Blast01_lightning", "Effect01", "ShieldLeft", "ShieldRight"
    };

    /// <summary>
    /// The inactive holder for templates, set by Build on its first run and kept afterwards, since
    /// the canvas it sits under lives on.
    /// </summary>
    private static GameObject prefabs;

    /// <summary>Loads the named level scene, built by this world plus what the test adds, and runs its first frame.</summary>
    public static GameManager Load(string scene = "level1", Action addToScene = null)
    {
        // The builder runs when the scene loads, so the test's additions come after the world's
        // and can look up its objects.
        Engine.RegisterScene(scene, () =>
        {
            Build();
            addToScene?.Invoke();
        });
        SceneManager.LoadScene(scene);
        // Two frames let the new objects start, so the returned GameManager has finished setting
        // up.
        Engine.Step();
        Engine.Step();
        return GameManager.instance;
    }

    private static void Build()
    {
        // Made on every load, before the early return, because enemies are placed under it by name
        // in each level.
        new GameObject("Enemies");
        if (GameManager.instance)
        {
            return;
        }
        // The heroes wake first: GameManager's Awake reads their stats.
        GameObject party = new GameObject("PlayerPrefab", typeof(GridMovement), typeof(FPSDisplay));
        Child(party, "Main Camera", typeof(Camera)).tag = "MainCamera";
        Child(party, "LeftPlayer", typeof(LeftPlayer));
        Child(party, "RightPlayer", typeof(RightPlayer));
        Child(party, "TargetForAgent");
        Child(party, "Arc_180Left", typeof(ParticleSystem), typeof(BasicMeleeAttackEffect));
        Child(party, "Arc_180Right", typeof(ParticleSystem), typeof(BasicMeleeAttackEffect));
        foreach (string effect in effects)
        {
            // The boxes start disabled, so a projectile does not touch anything before it is
            // fired.
            BoxCollider box = Child(party, effect, typeof(ParticleSystem), typeof(SpellProjectile), typeof(BoxCollider)).GetComponent<BoxCollider>();
            box.isTrigger = true;
            box.enabled = false;
        }

        AudioManager audio = MainMenuScene.BuildAudioManager();
        // The art is missing: each of the audio manager's clip lists holds one blank clip.
        foreach (FieldInfo field in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip[])))
        {
            // Each public AudioClip[] field of the audio manager gets one empty clip named after
            // the field, so code that picks a clip from a list finds one.
            field.SetValue(audio, new[] { new AudioClip { name = field.Name } });
        }

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        Child(canvas, "EventSystem", typeof(EventSystem));
        // An inactive parent keeps the templates' scripts from running; only copies made from them
        // are active.
        prefabs = Child(canvas, "Prefabs");
        prefabs.SetActive(false);
        foreach ((string name, Type component) in named)
        {
            // Every named object also gets a CanvasGroup, and under the canvas it gets a
            // RectTransform through Child.
            Child(canvas, name, component == null ? new Type[0] : new[] { component }).AddComponent<CanvasGroup>();
        }
        GameObject.Find("LoadingText").GetComponent<Text>().enabled = false;
        Child(canvas, "Forward", typeof(Button), typeof(UiButtons));
        Child(canvas, "Back", typeof(Button), typeof(UiButtons));
        foreach (string dropdown in dropdowns)
        {
            Child(GameObject.Find("SettingsPanel"), dropdown, typeof(Dropdown));
        }
        GameObject enemyInfo = GameObject.Find("EnemyInfoPanel");
        Child(enemyInfo, "EnemyName", typeof(Text));
        // The health bar image sits inside its background, the path by which the enemy panel finds
        // it.
        Child(Child(enemyInfo, "EnemyHpBarBg"), "EnemyHpBar", typeof(Image));
        Child(enemyInfo, "AdditionalInfo", typeof(Text));
        Child(GameObject.Find("InventoryPanel"), "InventorySlots");
        GameObject.Find("SkillDragElement").AddComponent<Image>();
        GameObject.Find("InventoryDragElement").AddComponent<Image>();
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
        foreach (string side in new[] { "Left", "Right" })
        {
            Child(Child(Child(canvas, "AbilityPanel" + side + "AvatarButton"), "Mask"), "AbilityPanel" + side + "Avatar", typeof(Image));
            GameObject slots = Child(GameObject.Find("AbilityPanel"), "AbilitySlots" + side);
            // Eight slots for each side: an ability panel drop zone and an action bar button, both
            // told the slot number and the side in lower case.
            for (int i = 1; i <= 8; i++)
            {
                GameObject ability = Child(slots, "AbilitySlot" + i + side);
                Child(ability, "Image", typeof(Image));
                AbilityDropzone dropzone = ability.AddComponent<AbilityDropzone>();
                dropzone.slotPosition = i;
                dropzone.playerPosition = side.ToLower();

                GameObject slot = Child(canvas, "AttackButtonSlot" + i + side, typeof(SkillDropzone));
                Child(slot, "SkillImage", typeof(Image));
                Child(slot, "CooldownBg", typeof(Image));
                Child(slot, "CooldownText", typeof(Text));
                AttackButton button = slot.AddComponent<AttackButton>();
                button.playerPosition = side.ToLower();
                button.slotPosition = i;
            }
        }

        GameObject abilityElement = Child(prefabs, "AbilityElement", typeof(Image));
        Child(abilityElement, "Icon", typeof(Image), typeof(SkillDraggable));
        foreach (string text in new[] { "Name", "Cooldown", "Level", "Description" })
        {
            Child(abilityElement, text, typeof(Text));
        }
        Child(Child(abilityElement, "UpgradeButton", typeof(Image), typeof(Button)), "UpgradeButtonText", typeof(Text));
        // Registered by name so that the game's runtime loading of this resource returns this
        // template.
        Engine.RegisterResource("AbilityElement", abilityElement);
        GameObject teleportElement = Prefab<TeleportElementUIButton>(typeof(Button));
        Child(teleportElement, "Text", typeof(Text));
        Engine.RegisterResource("TeleportPanelElement", teleportElement);
        GameObject bagSlot = Child(prefabs, "InventoryElement", typeof(InventoryDropzone));
        InventoryElementGridUi grid = bagSlot.AddComponent<InventoryElementGridUi>();
        grid.inventoryDropzone = bagSlot.GetComponent<InventoryDropzone>();
        grid.itemDraggable = Child(bagSlot, "Icon", typeof(Image), typeof(ItemDraggable)).GetComponent<ItemDraggable>();
        Inspector.Wire(grid);
        Engine.RegisterResource("InventoryElement", bagSlot);
        GameObject row = Child(prefabs, "InventoryElementVerticalNpc", typeof(InventoryDropzoneNpc));
        Child(row, "Image", typeof(Image), typeof(ItemDraggable));
        foreach (string text in new[] { "Text1", "Text2", "Text3" })
        {
            Child(row, text, typeof(Text));
        }
        Engine.RegisterResource("InventoryElementVerticalNpc", row);
        Engine.RegisterResource("DropPrefab", Prefab<Drop>());

        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        // The art is missing: the item and skill atlases hold no sprites.
        gm.itemsAtlas = new SpriteAtlas();
        gm.skillsAtlas = new SpriteAtlas();
        gm.mapsTabElementPrefabGo = Prefab<MapsTabButtonUi>();

        GuiManager gui = canvas.AddComponent<GuiManager>();
        gui.statusEffectIconPrefab = Prefab<StatusEffectIcon>();
        gui.lootSelectPanelItemPrefab = Prefab<LootSelectPanelItem>();
        // The managers are made under the canvas named after their type, which is how Children
        // finds them to wire.
        SideQuestManagerUi sideQuests = Manager<SideQuestManagerUi>(canvas);
        sideQuests.npcSideQuestButtonPrefabGo = Prefab<SideQuestButtonUi>();
        sideQuests.sideQuestRewardPrefabGo = Prefab<SideQuestItemRewardUi>();
        Manager<StorageChestManager>(canvas).storageChestElementPrefab = Prefab<StorageChestElement>();
        Manager<MagicForgeManager>(canvas).recipesPanelRecipeButtonPrefabGo = Prefab<RecipesPanelButtonUi>();
        Manager<IAPManager>(canvas).iapElementPrefab = Prefab<IAPElementUi>();
        Manager<ProceduralChallengeManager>(canvas).proceduralDungeonElementPrefab = Prefab<ProceduralDungeonTabElementUi>();
        Manager<DailyDungeonManagerUi>(canvas).dailyDungeonElementPrefab = Prefab<DailyDungeonTabElementUi>();
        Manager<LootOverlayManager>(canvas).lootOverlayPrefab = Prefab<LootOverlayElement>();
        Manager<ConsumableBuffManager>(canvas).consumableBuffElementPrefab = Prefab<ConsumableBuffElement>();
        foreach (Type manager in new[] { typeof(FloatingTextManager), typeof(DamageTextManager), typeof(MinimapManager), typeof(LocalNotificationManager) })
        {
            Child(canvas, manager.Name, manager);
        }
        // GuiManager is wired first, then every manager that Children finds, once all of them
        // exist so their references can point at each other.
        foreach (MonoBehaviour manager in Children(canvas).Prepend(gui))
        {
            Inspector.Wire(manager);
        }
        // The popup object is only known after GuiManager is wired, so its component is added and
        // wired after that.
        gui.itemInfoPopupInventory.AddComponent<ItemInfoPopupUi>();
        Inspector.Wire(gui.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>());
        // The minimap camera object comes from wiring the minimap manager, and gets its Camera
        // here.
        UnityEngine.Object.FindObjectsOfType<MinimapManager>()[0].minimapCameraGo.AddComponent<Camera>();
        // The party's movement is wired last, when the canvas and managers it refers to exist.
        Inspector.Wire(party.GetComponent<GridMovement>());
    }

    private static MonoBehaviour[] Children(GameObject canvas)
    {
        // Keeps the first script of each canvas child when it comes from the game's assembly and
        // its object is named after its type, as Manager and the loop above make them.
        return Enumerable.Range(0, canvas.transform.childCount).Select(i => canvas.transform.GetChild(i).GetComponent<MonoBehaviour>())
            .Where(m => m != null && m.GetType().Assembly == typeof(GameManager).Assembly && m.gameObject.name == m.GetType().Name).ToArray();
    }

    /// <summary>A manager on an object of its own name under the canvas; its inspector references are set once all managers exist.</summary>
    public static T Manager<T>(GameObject parent) where T : MonoBehaviour
    {
        return Child(parent, typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    /// <summary>A prefab asset: a template that is never in play itself, whose copies are.</summary>
    public static GameObject Prefab<T>(params Type[] more) where T : MonoBehaviour
    {
        // T is added first, so GetComponent<T> finds it; the template sits under the inactive
        // holder and is wired before it is used.
        GameObject go = Child(prefabs, typeof(T).Name, more.Prepend(typeof(T)).ToArray());
        Inspector.Wire(go.GetComponent<T>());
        return go;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A UI child needs a RectTransform: one is added when the parent has one or when the new
        // object is a canvas itself.
        if (parent.transform is RectTransform || Array.IndexOf(components, typeof(Canvas)) >= 0)
        {
            go.AddComponent<RectTransform>();
        }
        // Parented last, after the transform's kind is settled.
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>An enemy as a level holds one: tagged, under "Enemies", with its collider, agent, animator and data.</summary>
    public static T Enemy<T>(Vector3 position, float health) where T : BaseEnemy
    {
        var go = new GameObject(typeof(T).Name) { tag = "enemy" };
        // The enemy stays inactive until its data are set, so its start-up code sees them when it
        // is turned on.
        go.SetActive(false);
        go.transform.SetParent(GameObject.Find("Enemies").transform);
        go.transform.position = position;
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        T enemy = go.AddComponent<T>();
        enemy.enemyData = ScriptableObject.CreateInstance<EnemyData>();
        enemy.enemyData.baseHp = health;
        enemy.enemyData.baseDamage = 10f;
        enemy.enemyData.baseXp = 50;
        enemy.enemyData.baseDropLevel = 1;
        // No patrol points and no drop keep the enemy from wandering or leaving loot during the
        // test.
        enemy.patrolPoints = new Transform[0];
        enemy.disableDrop = true;
        go.SetActive(true);
        // Health is set again after activation, so the given value holds whatever the enemy's
        // start-up set it to.
        enemy.maxHealthPoints = enemy.healthPoints = health;
        return enemy;
    }

    /// <summary>Clicks a level button, which acts by its name, adding the button where the canvas lacks it.</summary>
    public static void Press(string name)
    {
        // Uses the canvas object of that name when there is one, otherwise makes it under the
        // canvas.
        GameObject go = GameObject.Find(name) ?? Child(GameObject.Find("Canvas"), name);
        if (!go.GetComponent<UiButtons>())
        {
            go.AddComponent<Button>();
            go.AddComponent<UiButtons>();
            // A frame lets the new UiButtons start before it is clicked.
            Engine.Step();
        }
        Engine.SendMessage(go, "OnPointerClick", new PointerEventData(EventSystem.current));
    }

    public static void Equip(GameManager gm, CharacterSheetManager.PlayerPosition side)
    {
        // Puts weapon 8000 in the weapon slot of the given hero.
        gm.characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, gm.itemManager.GetItemById(8000), side);
    }

    public static string Chat()
    {
        // The whole chat text, which builds up over a test.
        return GameManager.instance.chatWindowText.text;
    }

    /// <summary>The text of the overlay notice with a background, where the game reports refusals.</summary>
    public static string Overlay()
    {
        return GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>().text;
    }
}
