/*
 * A rune slot in the forge UI that starts empty with its image hidden. SetItem stores the item and
 * shows its sprite from the items atlas. Both pointer handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ForgeRuneInput : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public Image image;
    public Item item;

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

    public void OnPointerDown(PointerEventData eventData) {
    }

    public void OnPointerUp(PointerEventData eventData) {
    }
}
