/*
 * Handles a drag that ends over a trash area. It checks whether the dragged item may be destroyed,
 * removes it from the slot it came from, plays a sound and marks the drag as landed. The shared
 * drag element carries the item, its source and its slot, and hovering here tints that element red
 * until the pointer leaves and it turns white again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryTrashDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;
    private InventoryManager inventoryManager;
    private CharacterSheetManager characterSheetManager;
    private AudioSource audioSource;

    private Item lastItemDropped;

    private void Awake()
    {
        // Objects are found by name, so GameManager and InventoryDragElement must exist in the
        // scene when Awake runs.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
        audioSource = transform.GetComponent<AudioSource>();
    }

    void Start()
    {
        // These references are taken in Start, after every scene object's Awake has run.
        inventoryManager = gameManager.inventoryManager;
        characterSheetManager = gameManager.characterSheetManager;
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (inventoryDragElement.item == null || inventoryDragElement.item.name == "")
        {
            return;
        }

        if (!inventoryDragElement.item.isGenerated)
        {
            var realItem = GameManager.instance.itemManager.GetItemById(inventoryDragElement.item.id);
            // An untrashable database item needs two drops in a row. The first drop of an id only
            // warns and remembers the item, and a repeat drop of the same id goes on to removal.
            if (!realItem.isTrashable && (lastItemDropped == null || lastItemDropped.id != inventoryDragElement.item.id))
            {
                GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/This item could be important"));
                lastItemDropped = inventoryDragElement.item;
                return;
            }
        } else
        {
            if (!inventoryDragElement.item.isTrashable)
            {
                GameManager.instance.ShowOverlayInfoWithBg("This item cannot be destroyed.");
                return;
            }
        }

        if (inventoryDragElement.draggedFrom == "inventory" || inventoryDragElement.draggedFrom == "npcPanelInventory")
        {
            inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, -1);
            // Clearing it makes the next untrashable item warn again.
            lastItemDropped = null;
        } else if (inventoryDragElement.draggedFrom == "characterSheet")
        {
            characterSheetManager.RemoveItemAtSlot(
                inventoryDragElement.characterSheetSlotId, 
                inventoryDragElement.playerPosition
            );
            lastItemDropped = null;
        }
        else if (inventoryDragElement.draggedFrom == "npcPanelNpc")
        {
            // Items dragged from the NPC side are never destroyed here: the drag is marked invalid
            // and the NPC inventory is redrawn, with no sound.
            inventoryDragElement.droppedToValidPlace = false;
            gameManager.npcInventoryManager.UpdateInventory();
            return;
        }

        audioSource.Play();
        inventoryDragElement.droppedToValidPlace = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        inventoryDragElementObject.GetComponent<Image>().color = new Color32(255, 0, 0, 255);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        inventoryDragElementObject.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }
}
