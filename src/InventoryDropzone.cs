/*
 * Handles drops onto a player inventory slot. It reads the shared drag element to learn the item
 * and its source, then swaps, buys or moves the item into slotId. GameManager is found by object
 * name in Awake, and its managers and the drag element are read in Start, so they must already be
 * set by then.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int slotId;
    protected GameManager gameManager;
    InventoryDragElement inventoryDragElement;
    InventoryManager inventoryManager;
    NpcInventoryManager npcInventoryManager;
    CharacterSheetManager characterSheetManager;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
        inventoryDragElement = inventoryManager.inventoryDragElement;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // With no item or an empty name, nothing is being dragged and the drop does nothing.
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == "")
        {
            return;
        }


        // While the NPC panel is open, drags from the player's panel inventory just swap slots;
        // any other source is treated as buying from the NPC into this slot. Returning here keeps
        // the normal transfers below from also running.
        if (gameManager.isNpcPanelOpen)
        {
            if (inventoryDragElement.draggedFrom == "npcPanelInventory")
            {

                GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);
                AudioManager.instance.UiItemPositionChange();
            }
            else
            {
                GameManager.instance.inventoryManager.BuyFromNpc(inventoryDragElement.item, inventoryDragElement.slotId, slotId);
            }


            return;
        }

        if (inventoryDragElement.draggedFrom == "inventory")
        {
            GameManager.instance.inventoryManager.SwitchItemsAtSlots(inventoryDragElement.slotId, slotId);

            AudioManager.instance.UiItemPositionChange();
        }
        else if (inventoryDragElement.draggedFrom == "storageChest")
        {
            // From the storage chest the whole stack is moved, using the count the chest holds for
            // that id. The chest slot is cleared only when AddItem returns true, so a failed add
            // leaves the item in the chest.
            if (GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, StorageChestManager.instance.storage.GetItemCount(inventoryDragElement.item.id), slotId))
            {
                StorageChestManager.instance.RemoveItemAtSlot(inventoryDragElement.slotId);
                AudioManager.instance.UiItemPositionChange();
            }
        }
        else if (inventoryDragElement.draggedFrom == "characterSheet")
        {
            // From the character sheet exactly one item moves. droppedToValidPlace tells the
            // drag-end handling that the item was placed, and the stats text is refreshed because
            // equipment changed.
            if (GameManager.instance.inventoryManager.AddItem(inventoryDragElement.item, false, 1, slotId))
            {
                characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
                inventoryDragElement.droppedToValidPlace = true;
                characterSheetManager.UpdateStatsText();
                AudioManager.instance.UiItemPositionChange();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }
    

    public void OnPointerExit(PointerEventData eventData)
    {

    }

}
