/*
 * A temporary loot notice showing an item's icon, name, rarity and level. Init fills the fields
 * and starts a fade that destroys the object when it ends; a pointer press or Close ends the
 * notice early.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LootOverlayElement : MonoBehaviour, IPointerDownHandler
{
    public Image image;
    public TMPro.TextMeshProUGUI itemNameText;
    public TMPro.TextMeshProUGUI itemMainDescription;
    public TMPro.TextMeshProUGUI itemStatsDescription;
    public CanvasGroup canvasGroup;
    public Image rarityColorImage;
    public TMPro.TextMeshProUGUI rarityText;
    public TMPro.TextMeshProUGUI levelText;


    public void Init(Item item)
    {
        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        itemNameText.text = item.GetColoredName();





        rarityText.text = item.GetColoredRarity();
        levelText.text = "Level: " + item.level;

        // Waits 4 seconds, fades out over 0.3 seconds, then destroys itself.
        canvasGroup.DOFade(0, 0.3f).SetDelay(4).OnComplete(() =>
        {
            GameObject.Destroy(gameObject);
        });
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Close();        
    }

    public void Close()
    {
        // The fade is killed first so its completion callback does not run after the object is
        // destroyed.
        canvasGroup.DOKill();
        GameObject.Destroy(gameObject);
    }
}
