using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds a single forge ingredient. Tapping the slot returns it to the inventory.
/// </summary>
public class ForgeInput : MonoBehaviour, IPointerDownHandler {
    public Image image;
    public Item item;
    public RectTransform moveToPosition;


    // Start is called before the first frame update
    private void Awake() {
        item = null;
        image.enabled = false;
    }

    public void SetItem(Item _itemToSet) {
        item = _itemToSet;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        image.enabled = true;
    }

    // Set the slot to empty and image refrence is deleted 
    public void Used() {
        // Consumes the item without returning it to the inventory.
        item = null;
        image.enabled = false;
    }

    //Place the item back at in inventory
    public void Reset() {
        if (item == null) {
            return;
        }

        // Returns exactly one item and then refreshes the inventory view. An empty slot does
        // nothing.
        GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, false);
        GameManager.instance.inventoryManager.UpdateInventory();

        item = null;
        image.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData) {
        Reset();
    }
}
