/*
 * Exercises interactive level objects (doors, levers, switch puzzles, secret doors, locks, traps,
 * altars, the well, the summoning statue, signs and the glossary). Each fact loads a world, builds
 * objects through Place, drives them with mouse messages, item drops and simulated time, then
 * asserts on their data and on the text the game shows. Place keeps a GameObject inactive until
 * its fields are set, so the component wakes with final values. Engine.Step and Engine.Run advance
 * frames and seconds, so motion and cooldowns are checked only after enough time has passed.
 * Floating reads whatever floating text was shown last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class WorldObjectTests : GameTest
{
    [Fact]
    public void AKeyDoorOpensOnlyWithItsKeyAndALeverOpensAndClosesItsDoor()
    {
        // World.Load returns the GameManager whose chat window, item manager and player managers
        // the assertions read.
        GameManager gm = World.Load();
        // A key door that takes only item 9001; the test later offers 9002 as the wrong key.
        Door door = Place<Door>("IronDoor", new Vector3(0, 0, 3), d =>
        {
            d.openType = Door.OpenType.KEY;
            d.requiredItemId = 9001;
        });

        // Clicking a locked key door does not open it. Its reply lands in the chat window, while a
        // wrong key's reply appears as floating text.
        Engine.SendMessage(door.gameObject, "OnMouseDown");
        Assert.Contains("You need a key to open this door.", gm.chatWindowText.text);
        Assert.False(door.UseKey(gm.itemManager.GetItemById(9002)));
        Assert.Contains("This key does not fit in the lock.", Floating());
        Assert.False(door.doorData.isOpened);
        // UseKey returns true only for the matching item, and the door then moves over time rather
        // than snapping open.
        Assert.True(door.UseKey(gm.itemManager.GetItemById(9001)));
        // After 3.5 simulated seconds the motion has finished, so isOpened is true and isMoving is
        // false together.
        Engine.Run(3.5f);
        Assert.Equal((true, false), (door.doorData.isOpened, door.doorData.isMoving));
        // Placed at z 3 with no parent, the door ends at z -3.4, a 6.4 unit shift, compared to
        // three decimals.
        Assert.Equal(-3.4f, door.transform.localPosition.z, 3);

        // Clicking a lever door does nothing by itself; only its linked lever moves it.
        Door gate = Place<Door>("Gate", new Vector3(3, 0, 0), d => d.openType = Door.OpenType.LEVER);
        // The trailing "Lever" name makes Place create a child of that name before the DoorLever
        // component is added.
        DoorLever lever = Place<DoorLever>("GateLever", new Vector3(0, 0, -3), l => l.doorGameObject = gate.gameObject, "Lever");
        Engine.SendMessage(gate.gameObject, "OnMouseDown");
        Assert.False(gate.doorData.isOpened);
        Engine.SendMessage(lever.gameObject, "OnMouseDown");
        // Two clicks with no time between them leave the gate open and the lever at position 1, so
        // a second click before any time passes does not reverse the first.
        Engine.SendMessage(lever.gameObject, "OnMouseDown");
        Assert.Equal((true, 1), (gate.doorData.isOpened, lever.doorLeverData.position));
        Engine.Run(3.5f);
        // Once the motion is done, one more click closes the gate and returns the lever to 0.
        // isOpened flips at once, without waiting for the closing motion.
        Engine.SendMessage(lever.gameObject, "OnMouseDown");
        Assert.Equal((false, 0), (gate.doorData.isOpened, lever.doorLeverData.position));

        Door slide = Place<Door>("PitDoor", new Vector3(6, 0, 3), d =>
        {
            d.openType = Door.OpenType.LEVER;
            // A procedural horizontal slide moves along x. From 6 it reaches 8.3 when open, a 2.3
            // unit shift, and returns to 6 when closed, with z staying at 3.
            d.openDirection = Door.OpenDirection.HORIZONTAL_SLIDE_PROCEDURAL;
        });
        DoorLever pitLever = Place<DoorLever>("PitLever", new Vector3(-3, 0, 0), l => l.doorGameObject = slide.gameObject, "Lever");
        Engine.SendMessage(pitLever.gameObject, "OnMouseDown");
        Engine.Run(3.5f);
        Assert.Equal(8.3f, slide.transform.localPosition.x, 3);
        Engine.SendMessage(pitLever.gameObject, "OnMouseDown");
        Engine.Run(3.5f);
        Assert.Equal(6f, slide.transform.localPosition.x, 3);
        Assert.Equal(3f, slide.transform.localPosition.z, 3);
    }

    [Fact]
    public void ARewardDoorOpensOnceTheEnemiesAddedToItAfterItStartedAreDead()
    {
        World.Load();
        Door door = Place<Door>("RewardDoorRoute1", new Vector3(0, 0, 3), d => d.openType = Door.OpenType.LEVER);
        // One frame lets the door start before any enemy exists, so the enemies reach it only
        // through AddEnemies.
        Engine.Step();
        BaseEnemy first = World.Enemy<GoblinWarrior>(new Vector3(0, 0, -6), 50f);
        BaseEnemy second = World.Enemy<GoblinWarrior>(new Vector3(6, 0, -6), 50f);
        door.AddEnemies(new List<BaseEnemy> { first, second });
        // Killing only the first of the two listed enemies leaves the door shut. Killing the
        // second opens it at once, with no frame stepped.
        first.Hurt(100f, null);
        Assert.False(door.doorData.isOpened);
        second.Hurt(100f, null);
        Assert.True(door.doorData.isOpened);
    }

    [Fact]
    public void SwitchPuzzlesOpenTheirDoorOnlyInTheRightOrderOrAllPulledInTime()
    {
        World.Load();
        Door door = Place<Door>("PuzzleDoor", new Vector3(0, 0, 6), d => d.openType = Door.OpenType.LEVER);
        var puzzle = new GameObject("SwitchPuzzle");
        // The puzzle root stays inactive while switches and their Lever children are built, so
        // SwitchPuzzle and each SwitchPuzzleChild wake with door, order and id already set.
        puzzle.SetActive(false);
        SwitchPuzzle rule = puzzle.AddComponent<SwitchPuzzle>();
        rule.door = door;
        // correctOrder holds switch ids, not indexes. Ids are i + 1, so the required sequence is
        // Switch2, Switch3, Switch1.
        rule.correctOrder.AddRange(new[] { 2, 3, 1 });
        var switches = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            switches[i] = World.Child(puzzle, "Switch" + (i + 1), typeof(AudioSource));
            World.Child(switches[i], "Lever");
            switches[i].AddComponent<SwitchPuzzleChild>().id = i + 1;
        }
        puzzle.SetActive(true);
        Engine.Step();

        // The order 2, 1, 3 goes wrong at the second pull: the door stays shut and the floating
        // text says so.
        Pull(switches, 2, 1, 3);
        Assert.False(door.doorData.isOpened);
        Assert.Contains("the door is still closed", Floating());
        // An extra 0.4 seconds separates the failed try from the correct sequence 2, 3, 1, which
        // opens the door.
        Engine.Run(0.4f);
        Pull(switches, 2, 3, 1);
        Assert.True(door.doorData.isOpened);

        Door gate = Place<Door>("TimedDoor", new Vector3(0, 0, -6), d => d.openType = Door.OpenType.LEVER);
        var timed = new GameObject("TimedPuzzle");
        timed.SetActive(false);
        // The timed puzzle reuses the first two slots of the switches array. The third slot still
        // holds a first-puzzle switch and is not pulled.
        timed.AddComponent<SwitchPuzzleTimeBased>().doorToOpen = gate;
        for (int i = 0; i < 2; i++)
        {
            switches[i] = World.Child(timed, "TimedSwitch" + (i + 1), typeof(AudioSource));
            switches[i].AddComponent<SwitchPuzzleTimeBasedChild>().lever = World.Child(switches[i], "Lever");
        }
        timed.SetActive(true);
        Engine.Step();
        // Switch 2 is pulled 2.4 seconds after switch 1 (the 2 seconds plus Pull's 0.4), and the
        // gate stays shut. Pulling switch 1 again 0.4 seconds after switch 2 opens it.
        Pull(switches, 1);
        Engine.Run(2f);
        Pull(switches, 2);
        Assert.False(gate.doorData.isOpened);
        Pull(switches, 1);
        Assert.True(gate.doorData.isOpened);
    }

    [Fact]
    public void SecretDoorsOpenFromTheirSwitchOrTheFittingItemAndTheSkullLockNeedsBothGems()
    {
        GameManager gm = World.Load();
        SecretDoor wall = Place<SecretDoor>("SecretWall", new Vector3(0, 0, 3));
        GameObject button = World.Child(wall.gameObject, "Switch");
        button.AddComponent<SecretDoorSwitch>();
        // Clicking the wall itself only prints a hint to chat; its Switch child is what opens it.
        Engine.SendMessage(wall.gameObject, "OnMouseDown");
        Assert.Contains("Something strange...", gm.chatWindowText.text);
        Engine.SendMessage(button, "OnMouseDown");
        // After 3.6 seconds the wall has risen from y 0 to 3.8 and stopped.
        Engine.Run(3.6f);
        Assert.Equal((true, false), (wall.secretDoorData.isOpened, wall.secretDoorData.isMoving));
        Assert.Equal(3.8f, wall.transform.localPosition.y, 3);

        SecretDoor hidden = Place<SecretDoor>("HiddenWall", new Vector3(3, 0, 0));
        // The statue is tied to the hidden wall and wants 9002. Dropping 9001 is refused and opens
        // nothing, while 9002 opens the wall with no time stepped.
        DecorationDroppable statue = Place<DecorationDroppable>("Statue", new Vector3(0, 0, -3), d =>
        {
            d.targetSecretDoor = hidden;
            d.requiredItemId = 9002;
        });
        Assert.False(statue.Drop(gm.itemManager.GetItemById(9001)));
        Assert.False(hidden.secretDoorData.isOpened);
        Assert.True(statue.Drop(gm.itemManager.GetItemById(9002)));
        Assert.True(hidden.secretDoorData.isOpened);

        Door door = Place<Door>("SkullDoor", new Vector3(-3, 0, 0), d => d.openType = Door.OpenType.LEVER);
        // Both eye gem objects are made as skull children inside the setter, before the lock
        // wakes. The lock wants 9051 on the left and 9052 on the right.
        SkullGemLock skull = Place<SkullGemLock>("Skull", new Vector3(0, 0, 4), s =>
        {
            s.leftEyeGemGo = World.Child(s.gameObject, "LeftGem");
            s.rightEyeGemGo = World.Child(s.gameObject, "RightGem");
            s.requiredLeftItemId = 9051;
            s.requiredRightItemId = 9052;
            s.targetDoor = door;
        });
        // One frame lets the lock start. Item 9050 fits neither eye and is refused.
        Engine.Step();
        Assert.False(skull.Drop(gm.itemManager.GetItemById(9050)));
        // Gems may go in either order. The right gem alone shows only its eye and keeps the door
        // shut; adding the left shows that eye too and opens the door.
        Assert.True(skull.Drop(gm.itemManager.GetItemById(9052)));
        Assert.Equal((false, true, false), (skull.leftEyeGemGo.activeSelf, skull.rightEyeGemGo.activeSelf, door.doorData.isOpened));
        Assert.True(skull.Drop(gm.itemManager.GetItemById(9051)));
        Assert.True(skull.leftEyeGemGo.activeSelf && door.doorData.isOpened);
    }

    [Fact]
    public void ASpikeTrapHurtsThePartyOnlyWhileItsLeverKeepsItOnAndATriggeredArrowHitsThem()
    {
        GameManager gm = World.Load();
        // The player gets the Player tag and a collider so trap triggers can detect it.
        gm.playerPrefab.tag = "Player";
        gm.playerPrefab.AddComponent<BoxCollider>();
        DeathTrap spikes = Place<DeathTrap>("Spikes", new Vector3(0, 0, 12), t => t.playAudio = false);
        spikes.tag = "spikeTrap";
        // The spikes carry the spikeTrap tag and a trigger collider, and audio is off.
        spikes.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        TrapLever lever = Place<TrapLever>("TrapLever", new Vector3(0, 0, 3), l =>
        {
            l.lever = World.Child(l.gameObject, "Lever");
            l.deathTraps.Add(spikes);
        });
        Stat hero = gm.leftPlayerManager.stat;
        // The starting health is kept so every later loss is measured against it.
        float full = hero.healthPoints;

        // The first lever click switches the spikes off, so standing on them costs nothing. A
        // second click switches them on, so the next visit hurts.
        Engine.SendMessage(lever.gameObject, "OnMouseDown");
        Assert.False(spikes.deathTrapData.isActive);
        StepOnto(gm, spikes.transform.position);
        Assert.Equal(full, hero.healthPoints);
        Engine.SendMessage(lever.gameObject, "OnMouseDown");
        StepOnto(gm, spikes.transform.position);
        Assert.True(hero.healthPoints < full);

        float hurt = hero.healthPoints;
        // The arrow trap is assembled while inactive: a trigger root at z 24, a Projectile child
        // at z 30 turned 180 degrees about y so it faces back toward the root, and a ProjectileHit
        // particle child.
        var trap = new GameObject("ArrowTrap", typeof(BoxCollider));
        trap.GetComponent<BoxCollider>().isTrigger = true;
        trap.SetActive(false);
        trap.transform.position = new Vector3(0, 0, 24);
        GameObject arrow = World.Child(trap, "Projectile", typeof(AudioSource), typeof(BoxCollider));
        arrow.GetComponent<BoxCollider>().isTrigger = true;
        arrow.transform.position = new Vector3(0, 0, 30);
        arrow.transform.rotation = Quaternion.Euler(0, 180, 0);
        World.Child(trap, "ProjectileHit", typeof(ParticleSystem));
        arrow.AddComponent<TrapProjectile>();
        trap.AddComponent<TrapTrigger>();
        trap.SetActive(true);
        // Placing the player inside the trap's trigger fires it. After a second the arrow is
        // disabled and health has dropped again.
        gm.playerPrefab.transform.position = trap.transform.position;
        Engine.Run(1f);
        Assert.False(arrow.activeSelf);
        Assert.True(hero.healthPoints < hurt);
    }

    [Fact]
    public void AltarsBlessOnceUntilTheirCooldownHasPassed()
    {
        GameManager gm = World.Load();
        // The altar takes weapon items and grants CriticalHitChance; its Glow child is set before
        // it wakes.
        PrayingAltar altar = Place<PrayingAltar>("PrayingAltar", new Vector3(0, 0, 3), a =>
        {
            a.activeDecorationGo = World.Child(a.gameObject, "Glow");
            a.requiredItemTypes = new List<Item.ItemType> { Item.ItemType.WEAPON };
            a.statusEffectsToGive.Add("CriticalHitChance");
        });
        Item rare = gm.itemManager.GenerateItemForLevel(5, Item.Rarity.RARE, Item.ItemType.WEAPON);
        // Item 9001 and a common weapon are refused. A rare level-5 weapon is accepted, blesses
        // both players and turns the glow off.
        Assert.False(altar.Drop(gm.itemManager.GetItemById(9001)));
        Assert.False(altar.Drop(gm.itemManager.GenerateItemForLevel(5, Item.Rarity.COMMON, Item.ItemType.WEAPON)));
        Assert.True(altar.Drop(rare));
        Assert.True(gm.leftPlayerManager.IsCriticalHitChanced() && gm.rightPlayerManager.IsCriticalHitChanced());
        Assert.False(altar.activeDecorationGo.activeSelf);
        // Effects are cleared so a later bless can be seen; the next drop is refused as depleted.
        gm.leftPlayerManager.activeStatusEffects.Clear();
        gm.rightPlayerManager.activeStatusEffects.Clear();
        Assert.False(altar.Drop(rare));
        Assert.Contains("The power of the statue is depleted.", Floating());
        // Loaded data with a last use 1.01 days back is expected to end the cooldown, relighting
        // the glow and allowing one more bless with the same item.
        altar.UpdateStateAfterLoad(new PrayingAltar.PrayingAltarData { lastUsedDateTime = DateTime.UtcNow.AddDays(-1.01) });
        Assert.True(altar.activeDecorationGo.activeSelf);
        Assert.True(altar.Drop(rare));

        // The click altar needs no item. Its first click gives ManaRegen to both players; a second
        // reports depletion and leaves the glow off.
        ClickAltar shrine = Place<ClickAltar>("ClickAltar", new Vector3(3, 0, 0), a =>
        {
            a.activeDecorationGo = World.Child(a.gameObject, "Glow");
            a.statusEffectToGive = "ManaRegen";
        });
        Engine.SendMessage(shrine.gameObject, "OnMouseUpAsButton");
        Assert.True(gm.leftPlayerManager.IsManaRegenStatusEffectActive() && gm.rightPlayerManager.IsManaRegenStatusEffectActive());
        Engine.SendMessage(shrine.gameObject, "OnMouseUpAsButton");
        Assert.Contains("The power of the statue is depleted.", Floating());
        Assert.False(shrine.activeDecorationGo.activeSelf);
    }

    [Fact]
    public void TheWellRestoresThePartyOnceAndTheStatueRewardsOnceItsSummonedEnemyIsDead()
    {
        // level1 is loaded with a factory that builds a SpawnParticlePool object.
        GameManager gm = World.Load("level1", () => new GameObject("SpawnParticlePool"));
        Well well = Place<Well>("Well", new Vector3(-3, 0, 0), w =>
        {
            w.particleGo = World.Child(w.gameObject, "Particles");
            w.useAudioSource = w.GetComponent<AudioSource>();
        });
        // The well heals the left player to full once. After more damage a second use heals
        // nothing and reports that its power is not back.
        gm.DamageAllPlayer(5);
        Engine.SendMessage(well.gameObject, "OnMouseDown");
        Assert.Equal(gm.leftPlayerManager.stat.maxHealthPoints, gm.leftPlayerManager.stat.healthPoints);
        gm.DamageAllPlayer(5);
        Engine.SendMessage(well.gameObject, "OnMouseDown");
        Assert.True(gm.leftPlayerManager.stat.healthPoints < gm.leftPlayerManager.stat.maxHealthPoints);
        Assert.Contains("The well's power is not restored yet.", Floating());
        // 1.5 seconds later the particle child has been turned off.
        Engine.Run(1.5f);
        Assert.False(well.particleGo.activeSelf);

        BaseEnemy guardian = World.Enemy<GoblinWarrior>(new Vector3(0, 0, -6), 50f);
        // The guardian is created and disabled, so only the statue's summon brings it back.
        guardian.gameObject.SetActive(false);
        // The statue wants 9050, rewards 7004, and summons the guardian for its first required
        // item.
        SummoningStatue statue = Place<SummoningStatue>("Statue", new Vector3(0, 0, -3), t =>
        {
            t.itemCanBeTaken = World.Child(t.gameObject, "Reward");
            t.requiredItemIds.Add(9050);
            t.rewardItemIds.Add(7004);
            t.enemiesToSummonForItem0.Add(guardian);
        });
        Engine.Step();
        // 9051 is refused. 9050 summons the guardian, and offering 9050 again while it lives is
        // refused.
        Assert.False(statue.Drop(gm.itemManager.GetItemById(9051)));
        Assert.True(statue.Drop(gm.itemManager.GetItemById(9050)));
        Assert.True(guardian.gameObject.activeSelf);
        Assert.False(statue.Drop(gm.itemManager.GetItemById(9050)));
        Engine.Run(1.5f);
        Engine.SendMessage(statue.gameObject, "OnMouseUpAsButton");
        // The floating text then holds the key string SummoningStatueClickKillEnemies itself.
        Assert.Contains("SummoningStatueClickKillEnemies", Floating());
        // Killing the guardian shows the reward. The next click adds one 7004 to the inventory and
        // hides it, and later drops are refused as already rewarded.
        guardian.Hurt(100f, null);
        Assert.True(statue.itemCanBeTaken.activeSelf);
        Engine.SendMessage(statue.gameObject, "OnMouseUpAsButton");
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(7004));
        Assert.False(statue.itemCanBeTaken.activeSelf);
        Assert.False(statue.Drop(gm.itemManager.GetItemById(9050)));
        Assert.Contains("SummoningStatueRewardAlreadyGiven", Floating());
    }

    [Fact]
    public void SignsDecorationsTheGlossaryAndTheChatWindowShowTheirInformation()
    {
        GameManager gm = World.Load();
        TutorialSign sign = Place<TutorialSign>("DoorSign", new Vector3(0, 0, 6), t => t.tutorialText = "Drag a key onto its door.");
        // Clicking the sign copies its text into the overlay label, which is found by name.
        Engine.SendMessage(sign.gameObject, "OnMouseUpAsButton");
        Assert.Equal("Drag a key onto its door.", GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>().text);

        DecorationClick skeleton = Place<DecorationClick>("Skeleton", new Vector3(3, 0, 0), d => d.description = "An old adventurer.");
        // A decoration click appends its description to chat and shows it as floating text.
        Engine.SendMessage(skeleton.gameObject, "OnMouseUpAsButton");
        Assert.EndsWith("An old adventurer.", gm.chatWindowText.text);
        Assert.Equal("An old adventurer.", Floating());
        // At z -9 the player is about 9.5 units from the skeleton at x 3, so the same click leaves
        // chat unchanged.
        gm.playerPrefab.transform.position = new Vector3(0, 0, -9);
        string chat = gm.chatWindowText.text;
        Engine.SendMessage(skeleton.gameObject, "OnMouseUpAsButton");
        Assert.Equal(chat, gm.chatWindowText.text);

        // Inspector.Wire fills the glossary's panel fields before it wakes; the main panel starts
        // hidden.
        GlossaryManagerUi glossary = Place<GlossaryManagerUi>("GlossaryManagerUi", Vector3.zero, g => Inspector.Wire(g));
        Assert.False(glossary.mainPanelGo.activeSelf);
        // Opening the glossary and its hints tab shows the main and hints panels, hides tutorials
        // and disables the main camera. Closing re-enables the camera and hides the panel.
        glossary.OpenGlossaryPanel();
        glossary.OpenHintsPanel();
        Assert.True(glossary.mainPanelGo.activeSelf && glossary.hintsPanelGo.activeSelf && !glossary.tutorialsPanelGo.activeSelf);
        Assert.False(gm.mainCamera.enabled);
        glossary.CloseGlossaryPanel();
        Assert.True(gm.mainCamera.enabled && !glossary.mainPanelGo.activeSelf);

        // The chat window's starting visibility is not fixed, so each press of its close control
        // is checked as a toggle against it, with half a second for the change.
        bool shown = gm.chatWindowGo.activeSelf;
        World.Press("ChatWindowCloseGo");
        Engine.Run(0.5f);
        Assert.Equal(!shown, gm.chatWindowGo.activeSelf);
        World.Press("ChatWindowCloseGo");
        Engine.Run(0.5f);
        Assert.Equal(shown, gm.chatWindowGo.activeSelf);
    }

    /// <summary>
    /// Puts the player on a spot for one frame, then back at the origin for another, so a trigger
    /// there sees the player arrive and leave.
    /// </summary>
    private static void StepOnto(GameManager gm, Vector3 position)
    {
        gm.playerPrefab.transform.position = position;
        Engine.Step();
        gm.playerPrefab.transform.position = Vector3.zero;
        Engine.Step();
    }

    /// <summary>
    /// Clicks switches by 1-based id and gives each click 0.4 seconds. An id of 0 or above the
    /// array length throws.
    /// </summary>
    private static void Pull(GameObject[] switches, params int[] order)
    {
        foreach (int id in order)
        {
            Engine.SendMessage(switches[id - 1], "OnMouseUpAsButton");
            Engine.Run(0.4f);
        }
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so this throws if the floating-text label is
    /// missing or inactive.
    /// </summary>
    internal static string Floating()
    {
        return GameObject.Find("FloatingTextManagerTextGo").GetComponent<TextMeshProUGUI>().text;
    }

    /// <summary>A scene object as a level holds it: its inspector values are set before it wakes.</summary>
    private static T Place<T>(string name, Vector3 position, Action<T> set = null, params string[] children) where T : Component
    {
        // Every placed object carries an AudioSource, which setters such as the well's read
        // through GetComponent.
        var go = new GameObject(name, typeof(AudioSource));
        // While the object is inactive, adding T defers Awake and OnEnable. Named children and the
        // setter's values are therefore in place before the component first runs.
        go.SetActive(false);
        go.transform.position = position;
        foreach (string child in children)
        {
            World.Child(go, child);
        }
        T component = go.AddComponent<T>();
        set?.Invoke(component);
        // Activation wakes the component with its final values.
        go.SetActive(true);
        return component;
    }
}
