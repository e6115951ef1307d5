/*
 * Holds the state of the item being dragged: where it came from, its source slot or
 * character-sheet position, and flags the drop handlers set.
 */
using UnityEngine;

public class InventoryDragElement : MonoBehaviour
{
    public string draggedFrom = "inventory";
    public Item item;

    public int slotId;
    public CharacterSheetManager.SlotId characterSheetSlotId;
    public CharacterSheetManager.PlayerPosition playerPosition;

    public bool isDraggedToWorld;
    public bool droppedToValidPlace;

    void Start()
    {
        // Starts with no item, so a drop before any drag begins is ignored.
        item = null;
    }


}
