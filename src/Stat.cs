/*
 * Holds a character's identity, progression, base attributes and the values derived from them.
 * ApplyItemModifiers rebuilds the calculated attributes from the base ones plus the bonuses of
 * equipped items. CalculateMaxValues then derives maximum health, maximum mana and the mana
 * regeneration interval from calculated vitality and spirit. Kill count and highest damage are
 * kept as running counters.
 */
using System.Collections.Generic;

[System.Serializable]
public class Stat {

    public string name = "No Name";
    public int avatarIndex;
    public Sex sex;
    public enum Sex {
        MALE,
        FEMAILE
    }
    public int level = 1;
    public int xp;
    public int unusedStatPointsForLevelUp;
    public int unusedAbilityPoints;
    /// <summary>
    /// A new character starts with one entry, key 1 with value 1.
    /// </summary>
    public Dictionary<int, int> learnedAbilities = new Dictionary<int, int> { { 1, 1 } };

    // Default values which can be altered after level ups and equipping items etc.
    public int power = 82;
    public int dexterity = 75;
    public int defense = 78;
    public int spirit = 52;
    public int vitality = 40;
    public int luck = 12;

    public float healthPoints = 13;
    public float maxHealthPoints = 13;
    public float manaPoints = 52;
    public float maxManaPoints = 53;
    public float manaRegenTickSeconds = 5;

    public int calculatedPower = 0;
    public int calculatedDexterity = 0;
    public int calculatedDefense = 0;
    public int calculatedSpirit = 0;
    public int calculatedVitality = 0;
    public int calculatedLuck = 0;

    public float calculatedChanceToHit = 0;
    public float calculatedCriticalHitChance = 0;
    public float calculatedMagicFind = 0;

    public float killsCount = 0;
    public float highestDamage = 0;

    public Stat() {
        calculatedPower = power;
        calculatedDexterity = dexterity;
        calculatedDefense = defense;
        calculatedSpirit = spirit;
        calculatedVitality = vitality;
        calculatedLuck = luck;
    }

    /// <summary>
    /// Resets to the base attributes and fills health and mana to their maxima; with the defaults,
    /// vitality 40 gives 200 health and spirit 52 gives 72.8 mana.
    /// </summary>
    public void SetupDefaultValues() {
        calculatedPower = power;
        calculatedDexterity = dexterity;
        calculatedDefense = defense;
        calculatedSpirit = spirit;
        calculatedVitality = vitality;
        calculatedLuck = luck;

        maxHealthPoints = healthPoints = calculatedVitality * 5;
        maxManaPoints = manaPoints = calculatedSpirit * 1.4f;
        manaRegenTickSeconds = 80f / calculatedSpirit;

        CalculateMaxValues();
    }

    /// <summary>
    /// Copies identity, progression, base power and dexterity, current health and mana, counters
    /// and learned abilities from a loaded copy; the ability dictionary is shared with that copy,
    /// not cloned.
    /// </summary>
    public void UpdateFromSave(Stat saveStat) {
        CalculateMaxValues();

        name = saveStat.name;
        avatarIndex = saveStat.avatarIndex;
        sex = saveStat.sex;
        level = saveStat.level;
        xp = saveStat.xp;
        power = saveStat.power;
        dexterity = saveStat.dexterity;
        unusedStatPointsForLevelUp = saveStat.unusedStatPointsForLevelUp;
        unusedAbilityPoints = saveStat.unusedAbilityPoints;
        healthPoints = saveStat.healthPoints;
        manaPoints = saveStat.manaPoints;
        killsCount = saveStat.killsCount;
        highestDamage = saveStat.highestDamage;
        learnedAbilities = saveStat.learnedAbilities;
    }

    /// <summary>
    /// Health max is five per vitality point and mana max is 1.4 per spirit point; the regen
    /// interval is 150 divided by spirit, e.g. 150/52 ≈ 2.88 seconds, and it becomes infinite when
    /// spirit is zero.
    /// </summary>
    public void CalculateMaxValues() {
        maxHealthPoints = calculatedVitality * 5;
        maxManaPoints = calculatedSpirit * 1.4f;
        manaRegenTickSeconds = 150f / calculatedSpirit;
    }

    /// <summary>
    /// Each equipped item adds its attribute bonuses, and its own defense value counts toward
    /// calculated defense on top of addDefense.
    /// </summary>
    public void ApplyItemModifiers(Dictionary<CharacterSheetManager.SlotId, Item> items) {
        calculatedPower = power;
        calculatedDexterity = dexterity;
        calculatedDefense = defense;
        calculatedSpirit = spirit;
        calculatedVitality = vitality;
        calculatedLuck = luck;
        calculatedDefense = defense;

        foreach (KeyValuePair<CharacterSheetManager.SlotId, Item> itemPair in items) {
            calculatedPower += itemPair.Value.addPower;
            calculatedDexterity += itemPair.Value.addDexterity;
            calculatedDefense += itemPair.Value.addDefense;
            calculatedSpirit += itemPair.Value.addSpirit;
            calculatedVitality += itemPair.Value.addVitality;
            calculatedLuck += itemPair.Value.addLuck;

            calculatedDefense += itemPair.Value.defense;
        }

        CalculateMaxValues();
    }

    /// <summary>
    /// Adds each base attribute times its modifier, rounded by Convert.ToInt32 to the nearest
    /// integer (halves go to even), e.g. power 82 with 0.1 becomes 90. The strength key scales
    /// power and intelligence scales defense. A missing key throws, and repeated calls compound.
    /// </summary>
    public void ApplyModifiers(Dictionary<string, float> modifiers) {
        power += System.Convert.ToInt32(this.power * modifiers["strength"]);
        dexterity += System.Convert.ToInt32(this.dexterity * modifiers["dexterity"]);
        defense += System.Convert.ToInt32(this.defense * modifiers["intelligence"]);
        spirit += System.Convert.ToInt32(this.spirit * modifiers["spirit"]);
        vitality += System.Convert.ToInt32(this.vitality * modifiers["constitution"]);
        luck += System.Convert.ToInt32(this.luck * modifiers["luck"]);
    }

    public void DamageDealt(float _damage) {
        if (_damage > highestDamage) {
            highestDamage = _damage;
        }
    }

    public void EnemyKilled() {
        killsCount++;
    }

}
