/*
 * Switches an inventory drag into a world drag when the pointer enters this area with a real item
 * that did not come from the NPC panel. It flags the drag element, enlarges it 1.5 times and asks
 * the GameManager to close the inventory panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryUseAtWorldDropzone : MonoBehaviour, IPointerEnterHandler
{
    protected GameManager gameManager;
    private GameObject inventoryDragElementObject;
    private InventoryDragElement inventoryDragElement;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (inventoryDragElement.item != null && inventoryDragElement.item.name != "" && inventoryDragElement.draggedFrom != "npcPanelNpc")
        {
            inventoryDragElement.isDraggedToWorld = true;
            inventoryDragElementObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            gameManager.CloseInventoryPanelForWorldDrag();
        }
    }
}
