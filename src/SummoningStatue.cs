/*
 * Runs a statue that summons enemies for an offered item and pays a reward once they are dead.
 * Position i in requiredItemIds picks enemy list i and reward rewardItemIds[i], and
 * currentItemIndex holds the active position, or -1 when idle. Drop starts a round, EnemyDead
 * counts kills from that list through the static enemy death event, and a click near the statue
 * hands out the reward. Rewarded positions are kept in summoningStatueData, which
 * UpdateStateAfterLoad restores, so each reward is given once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class that stores methods and properies to control summon statue mechanics behavior.
/// </summary>
public class SummoningStatue : MonoBehaviour
{
    public List<BaseEnemy> enemiesToSummonForItem0 = new List<BaseEnemy>();
    public List<BaseEnemy> enemiesToSummonForItem1 = new List<BaseEnemy>();
    public List<BaseEnemy> enemiesToSummonForItem2 = new List<BaseEnemy>();
    public List<BaseEnemy> enemiesToSummonForItem3 = new List<BaseEnemy>();

    public List<int> requiredItemIds = new List<int>();
    public List<int> rewardItemIds = new List<int>();

    public GameObject itemCanBeTaken;

    /// <summary>
    /// -1 means no round is running; otherwise it is an index into requiredItemIds, rewardItemIds
    /// and the enemy lists.
    /// </summary>
    private int currentItemIndex = -1;
    private int summonedEnemiesKilled = 0;

    [System.Serializable]
    public struct SummoningStatueData
    {
        public List<int> rewardItemIndexGiven;
    }
    public SummoningStatueData summoningStatueData;

    public void UpdateStateAfterLoad(SummoningStatueData summoningStatueDataInSave)
    {
        // A loaded null list is ignored, which keeps the empty list from Awake.
        if (summoningStatueDataInSave.rewardItemIndexGiven != null)
        {
            this.summoningStatueData.rewardItemIndexGiven = summoningStatueDataInSave.rewardItemIndexGiven;
        }
    }

    private void Awake()
    {
        summoningStatueData.rewardItemIndexGiven = new List<int>() { };
    }

    void Start()
    {
        // The event is static, so the handler is removed again in OnDestroy; without that, the
        // event would keep calling into a destroyed statue.
        BaseEnemy.enemyDeadEvent += EnemyDead;

        itemCanBeTaken.SetActive(false);
    }

    private void OnDestroy()
    {
        BaseEnemy.enemyDeadEvent -= EnemyDead;
    }

    /// <summary>
    /// Method that is getting called when player drops an item on summon statue object. 
    /// If item is correct one as defined in inspector Enemies will be summoned.
    /// </summary>
    public bool Drop(Item droppedItem)
    {
        // No new item is accepted while a round runs; the message says whether the reward is
        // waiting or enemies remain.
        if (currentItemIndex != -1)
        {
            if (summonedEnemiesKilled >= GetEnemiesToSummon().Count)
            {
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueTakeYourReward"), 4f);
            }
            else
            {
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueNotAllEnemiesKilled"), 4f);
            }

            return false;
        }

        // Example: with requiredItemIds [12, 40], a dropped item with id 40 gives index 1, so
        // enemiesToSummonForItem1 is summoned and rewardItemIds[1] becomes the reward.
        int itemIndex = requiredItemIds.FindIndex(itemId => itemId == droppedItem.id);

        if (itemIndex == -1)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueWrongItemDropped"), 2.5f);

            return false;
        }

        if (summoningStatueData.rewardItemIndexGiven.Contains(itemIndex))
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueRewardAlreadyGiven"), 4f);

            return false;
        }

        currentItemIndex = itemIndex;

        FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueEnemiesSummoned"), 2f);

        SummonEnemies();

        return true;
    }

    private List<BaseEnemy> GetEnemiesToSummon()
    {
        // Indices 0 to 2 map to their own lists; any other value, 3 included, falls through to
        // enemiesToSummonForItem3.
        if (currentItemIndex == 0)
        {
            return enemiesToSummonForItem0;
        }

        if (currentItemIndex == 1)
        {
            return enemiesToSummonForItem1;
        }

        if (currentItemIndex == 2)
        {
            return enemiesToSummonForItem2;
        }

        return enemiesToSummonForItem3;
    }

    private int GetRewardItemId()
    {
        return rewardItemIds[currentItemIndex];
    }

    private void SummonEnemies()
    {
        // The kill counter resets before spawning, and each enemy is spawned at the position of
        // its own object in the scene.
        summonedEnemiesKilled = 0;

        foreach (BaseEnemy enemyToSumon in GetEnemiesToSummon())
        {
            enemyToSumon.Spawn(enemyToSumon.gameObject.transform.position);
        }
    }

    public void EnemyDead(BaseEnemy _enemy)
    {
        //Without this check everytime enemy dies summon statue could trigger "all enemies are dead"
        if (currentItemIndex == -1)
        {
            return;
        }

        // Only deaths of enemies in the active list count, matched by reference.
        if (GetEnemiesToSummon().Contains(_enemy))
        {
            summonedEnemiesKilled++;
        }

        // When the count reaches the list size, the reward marker appears; a position already
        // rewarded just returns the statue to idle.
        if (summonedEnemiesKilled >= GetEnemiesToSummon().Count)
        {
            if (!summoningStatueData.rewardItemIndexGiven.Contains(currentItemIndex))
            {
                itemCanBeTaken.SetActive(true);
            }
            else
            {
                currentItemIndex = -1;
            }
        }
    }

    private void OnMouseUpAsButton()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        // Clicks from more than 5 units away are ignored.
        if (Vector3.Distance(this.transform.position, GameManager.instance.playerPrefab.transform.position) > 5)
        {
            return;
        }

        AudioManager.instance.DecorativeElelmentClick();

        if (summoningStatueData.rewardItemIndexGiven.Count >= rewardItemIds.Count)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueAllItemGiven"), 2f);

            return;
        }

        if (currentItemIndex == -1)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueClick"), 4f);

            return;
        }

        if (summonedEnemiesKilled >= GetEnemiesToSummon().Count)
        {
            // The reward is recorded and the round closed only when AddItemById succeeds, so a
            // failed add leaves the reward waiting for another click.
            if (!summoningStatueData.rewardItemIndexGiven.Contains(currentItemIndex) && GameManager.instance.inventoryManager.AddItemById(GetRewardItemId()))
            {
                summoningStatueData.rewardItemIndexGiven.Add(currentItemIndex);
                currentItemIndex = -1;
                itemCanBeTaken.SetActive(false);
            }
        }
        else 
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/SummoningStatueClickKillEnemies"), 4f);
        }
    }
}
