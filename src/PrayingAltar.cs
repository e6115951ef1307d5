/*
 * Lets an item dropped on the altar buy a timed blessing for both players, a rune item, or a fight
 * with summoned enemies whose defeat pays gold. Drop finds the item's type in requiredItemTypes,
 * and the entry at the same index in statusEffectsToGive names the reward. Rewards other than
 * SummonEnemies are blocked during a cooldown of secondsBetweenUses counted from
 * prayingAltarData.lastUsedDateTime, and each use restarts it. A summon can start during the
 * cooldown, but its gold is paid only after the cooldown has passed. UpdateStatus shows
 * activeDecorationGo only while off cooldown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.AI;
using Random = UnityEngine.Random;

public class PrayingAltar : MonoBehaviour
{
    /// <summary>
    /// Holds the altar's only saved state. UpdateStateAfterLoad copies the saved time into it.
    /// </summary>
    public PrayingAltarData prayingAltarData;

    public GameObject activeDecorationGo;
    /// <summary>
    /// Parallel to statusEffectsToGive: a type's index here selects the reward at the same index
    /// there. Both lists need matching order, and statusEffectsToGive must be at least as long.
    /// </summary>
    public List<Item.ItemType> requiredItemTypes;
    /// <summary>
    /// Drop handles CriticalHitChance, DropChance, ForgeRune, TierRune and SummonEnemies. Any other
    /// name matches no case, but Drop still records the use and returns true.
    /// </summary>
    public List<string> statusEffectsToGive = new List<string>();
    
    [Header("Summon enemies")]
    public int baseGoldAmountForSummon = 10;
    public List<GameObject> enemiesToSummon;
    public List<Transform> spawnLocations;

    /// <summary>
    /// Enemies from the current summon. EnemyDead counts kills against this list and clears it when
    /// the summon ends.
    /// </summary>
    public List<BaseEnemy> summonedEnemies = new List<BaseEnemy>();
    public int summonedEnemiesKilled = 0;
    /// <summary>
    /// Compared against TimeCheatPrevention's UTC time in Drop, GiveSummonEnemiesReward and
    /// UpdateStatus.
    /// </summary>
    public int secondsBetweenUses = 86400; //24 hours

    void Start()
    {
        // Subscribes to the static death event. OnDestroy removes the handler so the event keeps
        // no reference to a destroyed altar.
        BaseEnemy.enemyDeadEvent += EnemyDead;
    }

    private void OnDestroy()
    {
        BaseEnemy.enemyDeadEvent -= EnemyDead;
    }

    /// <summary>
    /// Receives every enemy death, so deaths of enemies that were not summoned here are filtered by
    /// the Contains check.
    /// </summary>
    public void EnemyDead(BaseEnemy _enemy)
    {
        // With no active summon nothing is counted.
        if (summonedEnemies.Count <= 0) return;

        if (summonedEnemies.Contains(_enemy))
        {
            summonedEnemiesKilled++;
        }

        // Example: three summoned enemies at base 10 gold pay 30 gold after the third kill. The
        // list and counter are cleared even when the cooldown makes GiveSummonEnemiesReward pay
        // nothing.
        if (summonedEnemiesKilled >= summonedEnemies.Count)
        {
            GiveSummonEnemiesReward(baseGoldAmountForSummon * summonedEnemies.Count);
            summonedEnemiesKilled = 0;
            summonedEnemies.Clear();
        }
    }

    [Serializable]
    public struct PrayingAltarData
    {
        /// <summary>
        /// A default DateTime here makes the cooldown already expired, so an altar with no recorded
        /// use is available.
        /// </summary>
        public DateTime lastUsedDateTime;
    }

    /// <summary>
    /// Restores the cooldown time from save data and updates the decoration to match.
    /// </summary>
    public void UpdateStateAfterLoad(PrayingAltarData prayingAltarDataInSave)
    {
        prayingAltarData.lastUsedDateTime = prayingAltarDataInSave.lastUsedDateTime;
        UpdateStatus();
    }

    /// <summary>
    /// A click only shows a hint in floating text and chat and never uses the altar. It is ignored
    /// over UI or beyond 5 units from the player.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (GameManager.instance.IsPointerOverUIObject()) return;

        Vector3 playerPosition = GameManager.instance.playerPrefab.transform.position;
        if (Vector3.Distance(transform.position, playerPosition) > 5f) return;
        
        AudioManager.instance.DecorativeElelmentClick();
        FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/PrayingAltarClick"), 4f);
        GameManager.instance.AddChatLine(LocalizationManager.GetTranslation("Dynamic/PrayingAltarClick"));
    }

    /// <summary>
    /// Returns false when the item is refused by type, cooldown, rarity, an already active effect
    /// or a failed AddItemById, and true otherwise.
    /// </summary>
    public bool Drop(Item droppedItem)
    {
        // FindIndex returns the first match, so a type listed twice always maps to its first
        // reward.
        int requiredItemTypeIndex = requiredItemTypes.FindIndex(it => it == droppedItem.GetItemType());
        if (requiredItemTypeIndex == -1)
        {
            FloatingTextManager.instance.ShowText(
                LocalizationManager.GetTranslation("Dynamic/Nothing happens, you take the item back."), 1.5f);
            return false;
        }
        
        // The cooldown and rarity checks below apply to every reward except SummonEnemies.
        if (statusEffectsToGive[requiredItemTypeIndex] != "SummonEnemies")
        {
            if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
            {
                AudioManager.instance.DecorativeElelmentClick();
                GameManager.instance.AddChatLine(
                    LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."));
                FloatingTextManager.instance.ShowText(
                    LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted."), 1.5f);
                return false;
            }

            // Items with the enum's default rarity or COMMON are refused, so only rarer items give
            // a blessing or rune.
            if (droppedItem.rarity == default(Item.Rarity) || droppedItem.rarity == Item.Rarity.COMMON)
            {
                FloatingTextManager.instance.ShowText(
                    LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."), 4f);
                return false;
            }
        }


        BaseStatusEffect baseStatusEffect;
        switch (statusEffectsToGive[requiredItemTypeIndex])
        {
            case "CriticalHitChance":

                // Refuses if either player already has this effect, so blessings do not stack.
                // This refusal leaves the cooldown untouched.
                if (GameManager.instance.leftPlayerManager.IsCriticalHitChanced() ||
                    GameManager.instance.rightPlayerManager.IsCriticalHitChanced())
                {
                    FloatingTextManager.instance.ShowText(
                        LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."),
                        1.5f);
                    return false;
                }

                // Each player gets a separate effect instance with the same percentage and
                // duration. The effect is added to that player's list before SetToPlayer.
                baseStatusEffect = new CriticalHitChance();
                baseStatusEffect.damageAmountPercentage = GetPercentageForCriticalHitChance(droppedItem);
                baseStatusEffect.remainingTime = GetTimeForCriticalHitChance(droppedItem);
                GameManager.instance.leftPlayerManager.activeStatusEffects.Add(baseStatusEffect);
                baseStatusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

                baseStatusEffect = new CriticalHitChance();
                baseStatusEffect.damageAmountPercentage = GetPercentageForCriticalHitChance(droppedItem);
                baseStatusEffect.remainingTime = GetTimeForCriticalHitChance(droppedItem);
                GameManager.instance.rightPlayerManager.activeStatusEffects.Add(baseStatusEffect);
                baseStatusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

                AudioManager.instance.PlayAltarBlessingReceived();
                // The percentage is shown with one decimal. For example, an UNCOMMON level 10 item
                // shows 0.6 + 1.5 as "2.1".
                FloatingTextManager.instance.ShowText(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x Critical hit chance."),
                    GetPercentageForCriticalHitChance(droppedItem).ToString("0.0")), 2.5f);
                GameManager.instance.AddChatLine(string.Format(
                    LocalizationManager.GetTranslation("Dynamic/You got x Critical hit chance."),
                    GetPercentageForCriticalHitChance(droppedItem).ToString("0.0")));
                break;
            case "DropChance":
                // Same stacking guard as for CriticalHitChance, applied to the drop chance effect.
                if (GameManager.instance.leftPlayerManager.IsDropChanceStatusEffectActive() ||
                    GameManager.instance.rightPlayerManager.IsDropChanceStatusEffectActive())
                {
                    FloatingTextManager.instance.ShowText(
                        LocalizationManager.GetTranslation("Dynamic/The statue refuses to give anything."),
                        1.5f);
                    return false;
                }

                baseStatusEffect = new DropChance();
                baseStatusEffect.damageAmountPercentage = GetPercentageForDropChance(droppedItem);
                baseStatusEffect.remainingTime = GetTimeForDropChance(droppedItem);
                GameManager.instance.leftPlayerManager.activeStatusEffects.Add(baseStatusEffect);
                baseStatusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

                baseStatusEffect = new DropChance();
                baseStatusEffect.damageAmountPercentage = GetPercentageForDropChance(droppedItem);
                baseStatusEffect.remainingTime = GetTimeForDropChance(droppedItem);
                GameManager.instance.rightPlayerManager.activeStatusEffects.Add(baseStatusEffect);
                baseStatusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

                AudioManager.instance.PlayAltarBlessingReceived();
                FloatingTextManager.instance.ShowText(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x drop chance."),
                    GetPercentageForDropChance(droppedItem).ToString("0.0")), 2.5f);
                GameManager.instance.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/You got x drop chance."),
                    GetPercentageForDropChance(droppedItem).ToString("0.0")));
                break;
            case "ForgeRune":
                // Adds a fixed item id. If AddItemById fails, Drop returns false before the
                // cooldown is restarted.
                if (!GameManager.instance.inventoryManager.AddItemById(30001)) return false;
                AudioManager.instance.PlayAltarBlessingReceived();
                break;
            case "TierRune":
                if (!GameManager.instance.inventoryManager.AddItemById(30002)) return false;
                AudioManager.instance.PlayAltarBlessingReceived();
                break;
            // Reached without the cooldown and rarity checks. The cooldown is restarted only by
            // the summon's gold reward.
            case "SummonEnemies":
                SummonEnemies();
                break;
        }
        
        
        if (statusEffectsToGive[requiredItemTypeIndex] != "SummonEnemies")
        {
            // Sitting after the switch, this runs only when no branch returned early, so refusals
            // keep the previous time.
            prayingAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
        }
        UpdateStatus();

        return true;
    }

    /// <summary>
    /// Pays and restarts the cooldown only when the cooldown has passed. A summon finished during
    /// the cooldown pays nothing.
    /// </summary>
    private void GiveSummonEnemiesReward(int _goldAmount)
    {
        if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) <= TimeCheatPrevention.GetDateTimeUTC())
        {
            GameManager.instance.inventoryManager.AddGold(_goldAmount);
            
            AudioManager.instance.PlayAltarBlessingReceived();
            
            prayingAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
            UpdateStatus();
        }
    }
    
    /// <summary>
    /// Builds one EnemyData scaled to the left player and the strongest weapon found. It then
    /// spawns between 1 and spawnLocations.Count enemies from random prefabs, all sharing that
    /// data.
    /// </summary>
    private void SummonEnemies()
    {
        // Requires a scene object named "Enemies", which becomes the parent of every spawn.
        Transform enemiesParent = GameObject.Find("Enemies").transform;

        List<Item> weaponList = new List<Item>();
        Item leftPlayerEquippedWeapon =
            GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
        Item rightPlayerEquippedWeapon =
            GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
        if (leftPlayerEquippedWeapon != null)
        {
            weaponList.Add(leftPlayerEquippedWeapon);
        }

        if (rightPlayerEquippedWeapon != null)
        {
            weaponList.Add(rightPlayerEquippedWeapon);
        }

        // Carried weapons count as well, so the highest damageMax among equipped and inventory
        // weapons sets enemy health.
        if (GameManager.instance.inventoryManager.inventory.itemsDictionary.Count > 0)
        {
            weaponList.AddRange(GameManager.instance.inventoryManager.GetAllWeaponsAsList());
        }

        float maxWeaponDamage = 0f;
        if (weaponList.Count > 0)
        {
            maxWeaponDamage = weaponList.Max(w => w.damageMax);
        }

        // With no weapons, or only weapons with zero damageMax, 100 is used so health is not zero.
        if (maxWeaponDamage == 0)
        {
            maxWeaponDamage = 100;
        }
            
        // Integer Random.Range excludes its upper bound. For level 10 this picks 7 to 10, then
        // clamps to at least 1, and the result becomes the drop level.
        int randomEnemyLevel = Random.Range(GameManager.instance.leftPlayerManager.stat.level - 3,
            GameManager.instance.leftPlayerManager.stat.level + 1);
        if (randomEnemyLevel < 1)
        {
            randomEnemyLevel = 1;
        }
        
        EnemyData enemyData = ScriptableObject.CreateInstance<EnemyData>();
        int maxLevel = GameManager.instance.leftPlayerManager.stat.level - 2;
        int minLevel = GameManager.instance.leftPlayerManager.stat.level - 6;
        if (minLevel < 1)
        {
            minLevel = 1;
        }
        // For level 10, min 4 and max 8 give levels 4 to 7. For level 3, min clamps to 1 and max
        // is 1, so Mathf.Max widens the range to 1 to 2 and the level is always 1.
        enemyData.level = Random.Range(minLevel, Mathf.Max(maxLevel, minLevel + 1));
        // Divides max health by an integer from 15 to 24. With 300 health, damage is about 12 to
        // 20.
        enemyData.baseDamage = GameManager.instance.leftPlayerManager.stat.maxHealthPoints / Random.Range(15, 25);
        enemyData.baseDropLevel = randomEnemyLevel;
        // Health is 3 to 7 times the weapon damage, for example 150 to 350 for a 50 damage weapon.
        enemyData.baseHp = maxWeaponDamage * Random.Range(3, 8);
        enemyData.baseXp = 40;
        enemyData.attackRate = Random.Range(1.6f, 3.2f);

        if (spawnLocations.Count > 0 && enemiesToSummon.Count > 0)
        {
            //There should be atleast one spawn
            int amountOfEnemySpawned = Random.Range(1, spawnLocations.Count + 1);
            for (int i = 0; i < amountOfEnemySpawned; i++)
            {
                GameObject enemyToSpawn =
                    Instantiate(enemiesToSummon[Random.Range(0, enemiesToSummon.Count)],
                        enemiesParent); //Fun with procedural things :D
                enemyToSpawn.GetComponent<NavMeshAgent>().enabled = false;
                enemyToSpawn.GetComponent<BaseEnemy>().startAggressiveDistance = 35;
                enemyToSpawn.GetComponent<BaseEnemy>().endAggressiveDistance = 45;
                enemyToSpawn.GetComponent<BaseEnemy>().SetupAfterSpawn(enemyData);
                enemyToSpawn.GetComponent<BaseEnemy>().Spawn(spawnLocations[i].position);
                // Rolls of 61 to 99 pass, so about 39 percent of summoned enemies get a status
                // effect chance of 0 to 29 and cast bleeding, blind and curse.
                if (Random.Range(0, 100) > 60)
                {
                    enemyToSpawn.GetComponent<BaseEnemy>().statusEffectChance = Random.Range(0, 30);
                    enemyToSpawn.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Bleeding");
                    enemyToSpawn.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Blind");
                    enemyToSpawn.GetComponent<BaseEnemy>().statusEffectsToCast.Add("Curse");

                    enemyToSpawn.GetComponent<BaseEnemy>().statusEffectBleedDamageAmountPercentage = 2;
                }

                // Listed so that EnemyDead counts this enemy toward the summon reward.
                summonedEnemies.Add(enemyToSpawn.GetComponent<BaseEnemy>());
            }
        }
    }
    

    /// <summary>
    /// Hides the decoration while the cooldown runs and shows it otherwise.
    /// </summary>
    private void UpdateStatus()
    {
        if (prayingAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
            return;
        }

        activeDecorationGo.SetActive(true);
    }

    /// <summary>
    /// Rarity base plus 0.15 per item level, with no base for unlisted rarities. For example, RARE
    /// level 20 gives 1.7 + 3.0 = 4.7.
    /// </summary>
    private float GetPercentageForCriticalHitChance(Item _droppedItem)
    {
        float returnValue = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            returnValue = 0.6f;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            returnValue = 1.7f;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            returnValue += 3.2f;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            returnValue += 4.6f;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            returnValue += 7.8f;
        }

        returnValue += _droppedItem.level * 0.15f;

        return returnValue;
    }

    /// <summary>
    /// Rarity base plus 30 per item level. For example, EPIC level 10 gives 300 + 300 = 600.
    /// </summary>
    private float GetTimeForCriticalHitChance(Item _droppedItem)
    {
        float returnValue = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            returnValue += 50;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            returnValue += 120;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            returnValue += 300;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            returnValue += 750;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            returnValue += 1800;
        }

        returnValue += _droppedItem.level * 30;

        return returnValue;
    }

    /// <summary>
    /// Rarity base plus 0.34 per item level. For example, LEGENDARY level 50 gives 180 + 17 = 197.
    /// </summary>
    private float GetPercentageForDropChance(Item _droppedItem)
    {
        float returnValue = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            returnValue = 10f;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            returnValue = 35f;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            returnValue += 90;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            returnValue += 180;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            returnValue += 320;
        }

        returnValue += _droppedItem.level * 0.34f;

        return returnValue;
    }

    /// <summary>
    /// Rarity base plus 3 per item level. For example, RARE level 20 gives 140 + 60 = 200.
    /// </summary>
    private float GetTimeForDropChance(Item _droppedItem)
    {
        float returnValue = 0;

        if (_droppedItem.rarity == Item.Rarity.UNCOMMON)
        {
            returnValue += 65;
        }
        else if (_droppedItem.rarity == Item.Rarity.RARE)
        {
            returnValue += 140;
        }
        else if (_droppedItem.rarity == Item.Rarity.EPIC)
        {
            returnValue += 350;
        }
        else if (_droppedItem.rarity == Item.Rarity.LEGENDARY)
        {
            returnValue += 790;
        }
        else if (_droppedItem.rarity == Item.Rarity.RELIC)
        {
            returnValue += 2100;
        }

        returnValue += _droppedItem.level * 3;

        return returnValue;
    }
}
