/*
 * Displays one inventory slot as a row with icon, name, description and stats. Init stores the
 * slot index and caches the item found there, then UpdateElements fills the fields from that item
 * or blanks them when the slot is empty. The slot index also goes to the drop zone and the item to
 * the draggable, so dragging acts on the slot this row shows.
 */
using System;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryElementVerticalUi : MonoBehaviour
{
    public Image image;

    public int slotId;

    public Item item;

    public TMPro.TextMeshProUGUI nameText;
    public TMPro.TextMeshProUGUI descriptionText;
    public TMPro.TextMeshProUGUI statsText;

    public ItemDraggable itemDraggable;

    public InventoryDropzone inventoryDropzone;

    public RectTransform rectTransform;

    public GameObject forgeIngredientsImageGo;

    public void Init(int _slotId)
    {
        slotId = _slotId;

        // ElementAtOrDefault yields null for an index past the end of the list, so such a slot
        // counts as empty.
        if (GameManager.instance.inventoryManager.inventory.items.ElementAtOrDefault(slotId) != null)
        {
            item = GameManager.instance.inventoryManager.inventory.items.ElementAtOrDefault(slotId);
        }

        UpdateElements();
    }

    public void UpdateElements()
    {
        forgeIngredientsImageGo.SetActive(false);

        rectTransform.localScale = new Vector2(1, 1);
        inventoryDropzone.slotId = slotId;

        if (GameManager.instance.inventoryManager.inventory.items.ElementAtOrDefault(slotId) != null)
        {
            int itemCount = GameManager.instance.inventoryManager.inventory.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            // A count suffix is added only when the inventory reports more than one of this item
            // id: with 3, the translated pieces pattern is formatted with 3 and wrapped in
            // parentheses; with 1 nothing is added.
            nameText.text = item.GetColoredName() + (itemCount > 1 ? " (" + String.Format(LocalizationManager.GetTranslation("Dynamic/x pieces"), itemCount) + ")" : "");
            descriptionText.text = item.GetMainDescription("inventory");
            statsText.text = item.GetStatsDescription();

            return;
        }

        image.enabled = false;
        image.sprite = null;
        itemDraggable.SetItem(null);
        nameText.text = "";
        descriptionText.text = "";
        statsText.text = "";
    }
}
