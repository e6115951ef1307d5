/*
 * One timed buff icon. Init takes the duration from the item's special ability value and the start
 * time from Time.time. Pressing the icon shows the item tooltip and releasing hides it. Each frame
 * updates the remaining-time label until expiry, when the icon unregisters from
 * ConsumableBuffManager and destroys itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ConsumableBuffElement : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public TextMeshProUGUI timeText;
    public Image image;

    public float lengthInSeconds;
    public float createdAt;

    public Item item;

    public void Init(Item _item)
    {
        item = _item;

        lengthInSeconds = item.specialAbilityValue;
        createdAt = Time.time;

        image.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameManager.instance.ShowTooltip(item);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameManager.instance.HideTooltip();
    }

    void Update()
    {
        // The element unregisters before Destroy, so the manager's list stops reporting this buff
        // as active.
        if (createdAt + lengthInSeconds < Time.time)
        {
            ConsumableBuffManager.instance.RemoveElement(this);
            Destroy(gameObject);
            return;
        }

        var remainingTime = lengthInSeconds - (Time.time - createdAt);

        // Above 300 s the label shows whole minutes rounded up, so 301 s gives 6m. At 300 s or
        // less it shows rounded seconds, so 42.4 s gives 42s.
        if(remainingTime > 300)
        {
            timeText.text = Mathf.Ceil(remainingTime / 60).ToString("0") + "m";
        }
        else
        {
            timeText.text = remainingTime.ToString("0") + "s";
        }
    }
}
