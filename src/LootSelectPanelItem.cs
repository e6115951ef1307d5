/*
 * Shows one item icon in the loot selection panel. A click opens the item popup beside it, with
 * the loot panel as source and slot -1.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class LootSelectPanelItem : MonoBehaviour, IPointerClickHandler
{
    public Image image;

    public Item item;

    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 thisPosition = transform.GetComponent<RectTransform>().position;
        // The width is multiplied by the canvas scale factor to get screen pixels: an item 100
        // wide on a canvas scaled by 1.5 puts the popup 150 pixels to the right of this item's
        // position.
        float thisSize = transform.GetComponent<RectTransform>().sizeDelta.x * GuiManager.instance.mainCanvas.scaleFactor;
        Vector2 newPosition = new Vector2(thisPosition.x + thisSize, thisPosition.y);
        GuiManager.instance.ShowItemInfo(item, newPosition, ItemInfoPopupUi.ClickSource.LootSelectPanel, -1, CharacterSheetManager.PlayerPosition.LEFT);
    }


    public void Init(Item _itemToSet)
    {
        item = _itemToSet;
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
    }

}
