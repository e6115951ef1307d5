using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Stacks copies of one rune. amount counts SetItem calls, while item holds only the latest one.
/// </summary>
public class ForgeChanceRuneInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public Image image;
    public Item item;
    public TextMeshProUGUI amountText;

    public int amount;

    // Start is called before the first frame update
    private void Awake() {
        item = null;
        image.enabled = false;
        amount = 0;
    }

    public void SetItem(Item _itemToSet) {
        // Each call adds one. Setting a different item keeps the count but replaces the item.
        amount++;
        item = _itemToSet;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        image.enabled = true;
    }

    // Set the slot to empty and image refrence is deleted 
    public void Used() {
        // Consumes the stack without returning anything to the inventory.
        amount = 0;
        item = null;
        image.enabled = false;
    }

    //Place the item back at in inventory
    public void Reset() {
        var count = amount;
        // Cleared before the null check so a stale count never survives.
        amount = 0;

        if (item == null) {
            return;
        }

        // Returns one copy per stored count. An amount of 3 adds the item three times.
        for (var i = 0; i < count; i++) {
            GameManager.instance.inventoryManager.AddItem(item);
        }

        GameManager.instance.inventoryManager.UpdateInventory();

        item = null;
        image.enabled = false;
    }

    public void OnPointerDown(PointerEventData eventData) {
    }

    public void OnPointerUp(PointerEventData eventData) {
    }
}
