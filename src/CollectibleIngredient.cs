/*
 * A gatherable node that gives one weighted random item per cooldown and shows a decoration only
 * while it can be collected. Start fills the randomizer from the item id list. A click within 5
 * units, with the pointer not over UI, either reports the cooldown or draws an item. The
 * collection time is recorded only when the inventory accepts that item. UpdateStateAfterLoad
 * restores the time from save data and refreshes the decoration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectibleIngredient : MonoBehaviour
{
    public float secondsBetweenCollectible = 3600*4;
    public GameObject activeDecorationGo;

    public List<int> collectibleItemIds;
    public List<int> collectibleItemIdWeights;

    private Weighted_Randomizer.IWeightedRandomizer<int> dropRandomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
   
    [Serializable]
    public struct CollectibleIngredientData
    {
        public DateTime lastCollectedDateTime;
    }

    public CollectibleIngredientData collectibleIngredientData;

    private void Start()
    {
        // When the list lengths differ, all given weights are ignored. For example, three ids with
        // two weights each get weight 10, so all three are equally likely.
        if(collectibleItemIdWeights.Count != collectibleItemIds.Count)
        {
            foreach (var itemId in collectibleItemIds)
            {
                dropRandomizer.Add(itemId, 10);
            }
        }
        else
        {
            // i walks the weight list in step with the ids, so ids[k] is paired with weights[k].
            var i = 0;
            foreach (var itemId in collectibleItemIds)
            {
                dropRandomizer.Add(itemId, collectibleItemIdWeights[i]);
                i++;
            }
        }
    }

    public void UpdateStateAfterLoad(CollectibleIngredientData collectibleIngredientDataInSave)
    {
        collectibleIngredientData.lastCollectedDateTime = collectibleIngredientDataInSave.lastCollectedDateTime;

        UpdateStatus();
    }

    private void UpdateStatus()
    {
        // Without a decoration object there is nothing to toggle.
        if (activeDecorationGo == null)
        {
            return;
        }

        if (collectibleIngredientData.lastCollectedDateTime.AddSeconds(secondsBetweenCollectible) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
        }
        else
        {
            activeDecorationGo.SetActive(true);
        }
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5f)
        {
            return;
        }

        if (collectibleIngredientData.lastCollectedDateTime.AddSeconds(secondsBetweenCollectible) > TimeCheatPrevention.GetDateTimeUTC())
        {
            AudioManager.instance.DecorativeElelmentClick();

            var text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Be patient, nature needs time to recover its magical power.");
            GameManager.instance.AddChatLine(text);
            FloatingTextManager.instance.ShowText(text, 1.5f);
        }
        else
        {
            // Drawing with replacement leaves the pool unchanged, so the same item can drop on
            // every collection.
            var dropedItemId = dropRandomizer.NextWithReplacement();
            
            // If AddItemById returns false, no time is recorded and the node stays collectible.
            if (GameManager.instance.inventoryManager.AddItemById(dropedItemId))
            {
                collectibleIngredientData.lastCollectedDateTime = TimeCheatPrevention.GetDateTimeUTC();
                GameManager.instance.audioManager.DropPickup();
                UpdateStatus();
            }
        }
    }
}
