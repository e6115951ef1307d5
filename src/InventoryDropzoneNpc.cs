/*
 * Handles drops on the NPC trade area. An item dragged from the player's panel inventory is sold
 * to the NPC and both inventories are redrawn; any other source only refreshes the NPC view. The
 * drag element is found by object name in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryDropzoneNpc : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public int slotId;
    protected GameManager gameManager;
    private GameObject inventoryDragElementObject;
    InventoryDragElement inventoryDragElement;
    InventoryManager inventoryManager;
    NpcInventoryManager npcInventoryManager;

    void Awake()
    {

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        // Looks up the drag element by its object name, so the scene must contain an object named
        // "InventoryDragElement" with that component, or Awake throws.
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();

    }

    void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        npcInventoryManager = gameManager.npcInventoryManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        // With no item or an empty name, nothing is being dragged and the drop does nothing.
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == "")
        {
            return;
        }

        if (inventoryDragElement.draggedFrom == "npcPanelInventory")
        {
            GameManager.instance.npcInventoryManager.SellItemToNpc(inventoryDragElement.item, inventoryDragElement.slotId);
            npcInventoryManager.UpdateInventory();
            inventoryManager.UpdateInventory();
        }
        else
        {
            // Items from other sources are not transferred; the NPC view is redrawn so the dragged
            // item shows back where it came from, and the sound still plays.
            npcInventoryManager.UpdateInventory();
            gameManager.audioManager.UiItemPositionChange();
        }


    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }


    public void OnPointerExit(PointerEventData eventData)
    {

    }

}
