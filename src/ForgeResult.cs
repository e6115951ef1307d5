/*
 * Shows the forge's output item in a UI slot. Clicking the slot opens an item info popup beside
 * it. TakeItem moves the item into the inventory and closes the result panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ForgeResult : MonoBehaviour, IPointerClickHandler {
    public Image image;
    public Text itemNameText;
    public Text itemMainDescription;
    public Text itemStatsDescription;

    public Item item;

    public void OnPointerClick(PointerEventData eventData) {
        var itemInfoPositionOffset = (Vector2)transform.GetComponent<RectTransform>().position;
        // The popup is shifted right by the slot width times the canvas scale factor; for example,
        // width 100 at scale 2 moves it 200 units.
        var offsetX = transform.GetComponent<RectTransform>().sizeDelta.x *
                GuiManager.instance.mainCanvas.scaleFactor;
        var itemInfoPositionOffset2 = new Vector2(itemInfoPositionOffset.x + offsetX, itemInfoPositionOffset.y);

        GuiManager.instance.ShowItemInfo(item, itemInfoPositionOffset2,
            ItemInfoPopupUi.ClickSource.ForgeResult, -1);
    }

    public void SetItem(Item _itemToSet) {
        item = _itemToSet;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
    }

    public void TakeItem() {
        GuiManager.instance.HideItemInfo();
        if (item == null) {
            return;
        }

        // If AddItem returns false, the item stays here and the panel stays open.
        if (GameManager.instance.inventoryManager.AddItem(item, false)) {
            GameManager.instance.inventoryManager.UpdateInventory();

            item = null;
            MagicForgeManager.instance.CloseForgeResultPanel();
        }
    }
}
