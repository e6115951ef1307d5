using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.EventSystems;

/// <summary>
/// Equipment slot that accepts drops from the inventory or from another character sheet slot, for
/// the left or right player.
/// </summary>
public class CharacterSheetDropzone : MonoBehaviour, IDropHandler
{
    protected GameManager gameManager;

    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;

    private InventoryManager inventoryManager;
    private CharacterSheetManager characterSheetManager;

    public Item.ItemType allowedItemType;
    public CharacterSheetManager.SlotId slotId;
    public CharacterSheetManager.PlayerPosition playerPosition;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // An empty name counts as no item being dragged.
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == "")
            return;

        // level requirement check
        int playerLevel = 0;
        if (playerPosition == CharacterSheetManager.PlayerPosition.LEFT)
            playerLevel = gameManager.leftPlayerManager.stat.level;
        else
            playerLevel = gameManager.rightPlayerManager.stat.level;

        // The level check comes before the type check, so a too-high item of the wrong type still
        // shows the level message.
        if (inventoryDragElement.item.level > playerLevel)
        {
            gameManager.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
            return;
        }

        gameManager.audioManager.UiItemPositionChange();

        // Item currently equipped in this slot; null when the slot is empty.
        Item go = characterSheetManager.GetItemAtSlot(slotId, playerPosition);
        int fromSlotId = inventoryDragElement.slotId;

        // don't do anything if we drop the item on the own spot
        if (inventoryDragElement.item == go)
            return;

        if (inventoryDragElement.item.itemType == allowedItemType)
        {
            if (inventoryDragElement.draggedFrom == "inventory")
            {
                // first remove item from inventory and then add it to character sheet
                if (go == null)
                {
                    // if there is no character sheet item - simply add it there
                    characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
                    inventoryManager.RemoveItemAtSlot(fromSlotId, 1);
                }
                else
                {
                    // check if there is space in inventory for old item
                    if (inventoryDragElement.item.IsStackable())
                    {
                        // A stack with more than one left keeps its slot after removing one, so
                        // the swapped-out item needs a free slot.
                        if (inventoryManager.inventory.GetItemCount(inventoryDragElement.item.id) > 1)
                        {
                            if (inventoryManager.GetEmptySpaceCount() == 0)
                            {
                                gameManager.ShowOverlayInfoWithBg("Not enough space in inventory.");
                                return;
                            }
                        }
                    }

                    // Removing first can free the source slot for the old item.
                    inventoryManager.RemoveItemAtSlot(fromSlotId, 1);

                    if (go.IsStackable())
                    {
                        inventoryManager.AddItem(go);
                    }
                    else
                    {
                        // we now need to move the go to a new free spot since it could be the last item
                        int targetPos = fromSlotId;
                        // If the source slot still holds something, search for any empty slot
                        // instead.
                        if (inventoryManager.inventory.GetItemAtSlotId(fromSlotId) != null)
                        {
                            // set it -1 so that it will search for the next empty slot
                            targetPos = -1;
                        }

                        inventoryManager.AddItem(go, false, 1, targetPos);
                    }

                    // now remove item at character sheet and add it the new item
                    characterSheetManager.RemoveItemAtSlot(slotId, playerPosition);
                    characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
                }
            }
            else
            {
                if (go == null)
                {
                    //first remove item and then add it to character sheet
                    characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
                    characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
                }
                else
                {
                    // first check if there is space in inventory for old item
                    int invSpace = inventoryManager.GetEmptySpaceCount();
                    // Moving between sheet slots frees no bag slot, so the displaced item needs a
                    // free bag slot up front.
                    if (invSpace <= 0)
                    {
                        gameManager.AddChatLine("Not enough space in inventory.");
                        gameManager.ShowOverlayInfoWithBg("Not enough space in inventory.");
                        return;
                    }

                    inventoryManager.AddItem(go, false, 1, -1, true);
                    characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);

                    characterSheetManager.RemoveItemAtSlot(slotId, playerPosition);
                    characterSheetManager.AddItemAtSlot(slotId, inventoryDragElement.item, playerPosition);
                }
            }
        }

        // Runs after every handled drop, including a wrong item type where nothing changes.
        characterSheetManager.UpdateStatsText();
    }
}
