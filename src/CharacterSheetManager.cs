using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Equipment of the two heroes and its view on the LeftSheet and RightSheet panels. Every slot of a
/// sheet is a CharacterSheetDropzone with its own Image and, directly under it, the item icon (an
/// ItemDraggable with an Image). Each sheet also has the children "PlayerName" and "Stats" with a
/// Text component.
/// </summary>
public class CharacterSheetManager
{
    public enum PlayerPosition
    {
        LEFT,
        RIGHT
    }

    // The names are keys in the saved JSON and the values are cast to and from int, so neither the
    // names nor the order may change.
    public enum SlotId
    {
        WEAPON,
        SHIELD,
        HAT,
        ARMOR,
        BOOTS,
        RING1,
        RING2,
        NECKLACE1,
        NECKLACE2,
        CONSUMABLE,
        CLOAK,
        BELT,
        GLOVES,
        BRACERS
    }

    public Dictionary<SlotId, Item> itemsLeftPlayer = new Dictionary<SlotId, Item>();
    public Dictionary<SlotId, Item> itemsRightPlayer = new Dictionary<SlotId, Item>();

    private Color highlightColor = Color.green;
    private Color normalColor = new Color32(255, 255, 255, 255);

    /// <summary>
    /// Replaces whatever the slot held and recalculates that hero's stats with the new equipment.
    /// </summary>
    public void AddItemAtSlot(SlotId slotId, Item item, PlayerPosition playerPosition)
    {
        GetItems(playerPosition)[slotId] = item;
        ApplyItemModifiers(playerPosition);
    }

    public void RemoveItemAtSlot(SlotId slotId, PlayerPosition playerPosition)
    {
        GetItems(playerPosition).Remove(slotId);
        ApplyItemModifiers(playerPosition);
    }

    /// <summary>
    /// Null when the slot is empty.
    /// </summary>
    public Item GetItemAtSlot(SlotId slotId, PlayerPosition playerPosition)
    {
        Item item;
        GetItems(playerPosition).TryGetValue(slotId, out item);
        return item;
    }

    public Item GetEquippedWeapon(PlayerPosition playerPosition)
    {
        return GetItemAtSlot(SlotId.WEAPON, playerPosition);
    }

    public int GetGearScoreForLeft()
    {
        return GetGearScore(itemsLeftPlayer);
    }

    public int GetGearScoreForRight()
    {
        return GetGearScore(itemsRightPlayer);
    }

    public void UpdateItemImagesToAtlas()
    {
        GameManager.instance.inventoryManager.UpdateItemImagesToAtlas(itemsLeftPlayer.Values.ToList());
        GameManager.instance.inventoryManager.UpdateItemImagesToAtlas(itemsRightPlayer.Values.ToList());
    }

    /// <summary>
    /// Shows each slot's item icon, or hides the icon of an empty slot, and refreshes the consumable
    /// buttons, which cache the consumable of their hero.
    /// </summary>
    public void UpdateSheet()
    {
        foreach (CharacterSheetDropzone slot in GetSlots())
        {
            Item item = GetItemAtSlot(slot.slotId, slot.playerPosition);
            ItemDraggable itemIcon = GetItemIcon(slot);
            Image itemImage = itemIcon.GetComponent<Image>();

            if (item != null)
            {
                itemImage.enabled = true;
                itemImage.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            }
            else
            {
                itemImage.enabled = false;
                itemImage.sprite = null;
            }

            itemIcon.SetItem(item);
        }

        foreach (ConsumableButton consumableButton in GameObject.FindObjectsOfType<ConsumableButton>())
        {
            consumableButton.SetItem();
        }
    }

    public void UpdateStatsText()
    {
        SetSheetText(GameManager.instance.leftSheetGO, "Stats", GetStatsText(GameManager.instance.leftPlayerManager.stat));
        SetSheetText(GameManager.instance.rightSheetGO, "Stats", GetStatsText(GameManager.instance.rightPlayerManager.stat));

        GuiManager.instance.UpdateGearScores();
    }

    public void UpdatePlayerNames()
    {
        SetSheetText(GameManager.instance.leftSheetGO, "PlayerName", GameManager.instance.leftPlayerManager.stat.name);
        SetSheetText(GameManager.instance.rightSheetGO, "PlayerName", GameManager.instance.rightPlayerManager.stat.name);
    }

    public void HighlightWeaponSlots()
    {
        HighlightSlots(Item.ItemType.WEAPON);
    }

    public void HighlightShieldSlots()
    {
        HighlightSlots(Item.ItemType.SHIELD);
    }

    public void HighlightHatSlots()
    {
        HighlightSlots(Item.ItemType.HAT);
    }

    public void HighlightArmorSlots()
    {
        HighlightSlots(Item.ItemType.ARMOR);
    }

    public void HighlightBootsSlots()
    {
        HighlightSlots(Item.ItemType.BOOTS);
    }

    public void HighlightRingSlots()
    {
        HighlightSlots(Item.ItemType.RING);
    }

    public void HighlightNecklaceSlots()
    {
        HighlightSlots(Item.ItemType.NECKLACE);
    }

    public void HighlightConsumableSlots()
    {
        HighlightSlots(Item.ItemType.CONSUMABLE);
    }

    public void HighlightCloakSlots()
    {
        HighlightSlots(Item.ItemType.CLOAK);
    }

    public void HighlightBeltSlots()
    {
        HighlightSlots(Item.ItemType.BELT);
    }

    public void HighlightGlovesSlots()
    {
        HighlightSlots(Item.ItemType.GLOVES);
    }

    public void HighlightBracersSlots()
    {
        HighlightSlots(Item.ItemType.BRACERS);
    }

    public void HighlightNone()
    {
        foreach (CharacterSheetDropzone slot in GetSlots())
        {
            slot.GetComponent<Image>().color = normalColor;
        }
    }

    private void HighlightSlots(Item.ItemType itemType)
    {
        foreach (CharacterSheetDropzone slot in GetSlots())
        {
            if (slot.allowedItemType == itemType)
            {
                slot.GetComponent<Image>().color = highlightColor;
            }
            else
            {
                slot.GetComponent<Image>().color = normalColor;
            }
        }
    }

    private Dictionary<SlotId, Item> GetItems(PlayerPosition playerPosition)
    {
        if (playerPosition == PlayerPosition.LEFT)
        {
            return itemsLeftPlayer;
        }

        return itemsRightPlayer;
    }

    private void ApplyItemModifiers(PlayerPosition playerPosition)
    {
        if (playerPosition == PlayerPosition.LEFT)
        {
            GameManager.instance.leftPlayerManager.stat.ApplyItemModifiers(itemsLeftPlayer);
        }
        else
        {
            GameManager.instance.rightPlayerManager.stat.ApplyItemModifiers(itemsRightPlayer);
        }
    }

    private int GetGearScore(Dictionary<SlotId, Item> items)
    {
        return items.Values.Sum(item => item.GetGearScore());
    }

    private string GetStatsText(Stat stat)
    {
        return LocalizationManager.GetTranslation("Dynamic/Level") + ": " + stat.level + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Power") + ": " + stat.calculatedPower + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": " + stat.calculatedDexterity + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Defense") + ": " + stat.calculatedDefense + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Spirit") + ": " + stat.calculatedSpirit + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Vitality") + ": " + stat.calculatedVitality + "\n"
            + LocalizationManager.GetTranslation("Dynamic/Luck") + ": " + stat.calculatedLuck;
    }

    /// <summary>
    /// A sheet that is not in the scene has nothing to show.
    /// </summary>
    private void SetSheetText(GameObject sheet, string childName, string text)
    {
        if (sheet == null)
        {
            return;
        }

        sheet.transform.Find(childName).GetComponent<Text>().text = text;
    }

    /// <summary>
    /// The slots of both sheets, found under them at any depth, so they are found while the
    /// inventory panel is hidden too.
    /// </summary>
    private List<CharacterSheetDropzone> GetSlots()
    {
        List<CharacterSheetDropzone> slots = new List<CharacterSheetDropzone>();
        if (GameManager.instance.leftSheetGO != null)
        {
            AddSlotsUnder(GameManager.instance.leftSheetGO.transform, slots);
        }

        if (GameManager.instance.rightSheetGO != null)
        {
            AddSlotsUnder(GameManager.instance.rightSheetGO.transform, slots);
        }

        return slots;
    }

    private void AddSlotsUnder(Transform parent, List<CharacterSheetDropzone> slots)
    {
        foreach (Transform child in parent)
        {
            CharacterSheetDropzone slot = child.GetComponent<CharacterSheetDropzone>();
            if (slot != null)
            {
                slots.Add(slot);
            }

            AddSlotsUnder(child, slots);
        }
    }

    private ItemDraggable GetItemIcon(CharacterSheetDropzone slot)
    {
        foreach (Transform child in slot.transform)
        {
            ItemDraggable itemIcon = child.GetComponent<ItemDraggable>();
            if (itemIcon != null)
            {
                return itemIcon;
            }
        }

        return null;
    }
}
