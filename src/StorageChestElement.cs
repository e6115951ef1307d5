/*
 * One slot of the storage chest panel. It stores its slot id, passes the id to its drop zone, and
 * on each UpdateElements reads that slot from StorageChestManager's storage. It then shows the
 * item's sprite, rarity color and count, or clears everything when the slot is empty.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Element after initiating showed in storage chest panel
public class StorageChestElement : MonoBehaviour
{
    public Image image;
    public int slotId;
    public Item item;
    public ItemDraggable itemDraggable;
    public StorageChestDropzone storageChestDropzone;
    public RectTransform rectTransform;

    public Image rarityColorImage;
    public GameObject piecesGo;
    public TextMeshProUGUI piecesText;

    public void Init(int _slotId)
    {
        slotId = _slotId;
        // The drop zone and this display share the same slot id.
        storageChestDropzone.slotId = _slotId;
        UpdateElements();
    }

    public void UpdateElements()
    {
        // Scale is reset to 1 on every refresh.
        rectTransform.localScale = new Vector2(1f, 1f);

        item = StorageChestManager.instance.storage.GetItemAtSlotId(slotId);
        if (item != null)
        {
            // The count comes from the whole storage for this item id, not from this slot, and is
            // shown only when it is above 1.
            int count = StorageChestManager.instance.storage.GetItemCount(item.id);
            image.enabled = true;
            image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);

            itemDraggable.SetItem(item);
            rarityColorImage.gameObject.SetActive(true);
            rarityColorImage.color = item.GetColor();

            if (count > 1)
            {
                piecesGo.SetActive(true);
                piecesText.text = count.ToString();
            }
            else
            {
                piecesGo.SetActive(false);
                piecesText.text = "";
            }
                
        }
        else
        {
            // An empty slot clears the draggable's item and hides the sprite, the count and the
            // rarity frame.
            itemDraggable.SetItem(null);
            image.enabled = false;
            image.sprite = null;

            piecesGo.SetActive(false);
            rarityColorImage.gameObject.SetActive(false);
        }
    }
}
