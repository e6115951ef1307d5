/*
 * One cell of the player inventory grid. Init stores a slot id, and UpdateElements pulls the item
 * at that slot from the inventory manager. It then redraws the icon, rarity color, stack count and
 * drag source. An empty slot hides all visuals and clears the draggable.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InventoryElementGridUi : MonoBehaviour {
    public Image image;
    public RectTransform imageRT;
    public int slotId;
    public Item item;
    public ItemDraggable itemDraggable;
    public InventoryDropzone inventoryDropzone;
    public RectTransform rectTransform;
    public Image rarityColorImage;
    public GameObject piecesGo;
    public TextMeshProUGUI piecesText;

    public void Init(int _slotId) {
        slotId = _slotId;
        UpdateElements();
    }

    public void UpdateElements() {
        rectTransform.localScale = new Vector2(1, 1);
        inventoryDropzone.slotId = slotId;
        item = GameManager.instance.inventoryManager.inventory.GetItemAtSlotId(slotId);
        if (item != null) {
            // The count is read from the inventory by this item's id; the pieces label appears
            // only when it exceeds 1.
            var itemCount = GameManager.instance.inventoryManager.inventory.GetItemCount(item.id);

            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
            itemDraggable.SetItem(item);
            rarityColorImage.gameObject.SetActive(true);
            rarityColorImage.color = item.GetColor();

            if (itemCount > 1) {
                piecesGo.SetActive(true);
                piecesText.text = itemCount.ToString();
            }
            else {
                piecesGo.SetActive(false);
                piecesText.text = "";
            }

            // Dim the item if its NOT sellable
            if (GameManager.instance.isNpcPanelOpen) {
                // While an NPC panel is open, non-sellable items turn dark grey; in every other
                // case the icon is full white.
                if (!item.IsSellable()) {
                    image.color = new Color32(70, 70, 70, 255);
                }
                else {
                    image.color = new Color32(255, 255, 255, 255);
                }
            }
            else {
                image.color = new Color32(255, 255, 255, 255);
            }

            // Remove any running animation 
            imageRT.DOKill();
            // Together with the DOKill above, this clears any earlier pulse, so repeated refreshes
            // never stack tweens.
            imageRT.localScale = new Vector2(1, 1);
            // For new items add the animation 
            if (GameManager.instance.inventoryManager.newItemSlotIds.Contains(slotId)) {
                // New-item cells pulse between scale 1 and 0.8 every 0.3 seconds, looping forever.
                // SetUpdate(true) keeps the pulse running even when the time scale is 0.
                imageRT.DOScale(0.8f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
            }
        }
        else {
            image.enabled = false;
            image.sprite = null;
            itemDraggable.SetItem(null);
            piecesGo.SetActive(false);
            rarityColorImage.gameObject.SetActive(false);
        }
    }

    public void ClearNewItemLabel() {
        // Stops the pulse and restores full scale without touching newItemSlotIds, so a later
        // refresh starts the pulse again if the slot is still listed.
        imageRT.DOKill();
        imageRT.localScale = new Vector2(1, 1);
    }
}
