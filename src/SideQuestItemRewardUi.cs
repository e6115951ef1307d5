/*
 * Shows a quest reward item's sprite from the items atlas. While the pointer is held on it, the
 * item's loot overlay is shown, and every overlay is closed on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SideQuestItemRewardUi : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  public Image image;
  private int itemId;


  public void Init(int _itemId) {
    itemId = _itemId;
    image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(itemId).image);
  }


  public void OnPointerDown(PointerEventData eventData) {
    LootOverlayManager.instance.ShowLoot(GameManager.instance.itemManager.GetItemById(itemId));
  }


  public void OnPointerUp(PointerEventData eventData) {
    LootOverlayManager.instance.CloseAll();
  }
}
