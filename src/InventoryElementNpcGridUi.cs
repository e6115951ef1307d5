/*
 * Redraws a cell like the player grid cell does, but reads the NPC inventory manager and sets the
 * NPC dropzone's slot id. It has no sellability dimming and no new-item pulse.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryElementNpcGridUi : MonoBehaviour {
    public Image image;
    public int slotId;
    public Item item;
    public ItemDraggable itemDraggable;
    public InventoryDropzoneNpc inventoryDropzoneNpc;
    public RectTransform rectTransform;
    public Image rarityColorImage;
    public GameObject piecesGo;
    public TextMeshProUGUI piecesText;

    public void Init(int _slotId) {
        slotId = _slotId;
        UpdateElements();
    }

    public void UpdateElements() {
        // Scale is reset to 1 on every refresh, whether or not the slot holds an item.
        rectTransform.localScale = new Vector2(1, 1);
        inventoryDropzoneNpc.slotId = slotId;
        item = GameManager.instance.npcInventoryManager.inventory.GetItemAtSlotId(slotId);
        if (item != null) {
            var itemCount = GameManager.instance.npcInventoryManager.inventory.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            rarityColorImage.gameObject.SetActive(true);
            rarityColorImage.color = item.GetColor();

            // A stack of 1 hides the pieces label; 2 or more shows the count.
            if (itemCount > 1) {
                piecesGo.SetActive(true);
                piecesText.text = itemCount.ToString();
            }
            else {
                piecesGo.SetActive(false);
                piecesText.text = "";
            }
        }
        else {
            // The draggable is given null so it no longer holds the slot's former item.
            image.enabled = false;
            image.sprite = null;
            itemDraggable.SetItem(null);
            piecesGo.SetActive(false);
            rarityColorImage.gameObject.SetActive(false);
        }
    }
}
