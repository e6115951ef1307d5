using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

// It is one of the icon that is show on the left above of the player. Shows info about a buff or debuff.

public class StatusEffectIcon : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI timeText;
    public float remainingTime;
    public BaseStatusEffect statusEffect;

    public void Init(BaseStatusEffect _statusEffect)
    {
        statusEffect = _statusEffect;
        icon.sprite = GameManager.instance.skillsAtlas.GetSprite(statusEffect.icon);
        remainingTime = statusEffect.remainingTime;
        UpdateTime();
    }

    /// <summary>
    /// The count runs down on this icon's own copy of the time. It is not read back from the status
    /// effect after Init.
    /// </summary>
    private void Update()
    {
        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0)
        {
            remainingTime = 0;
            Destroy(gameObject);
        }
        UpdateTime();
    }

    private void UpdateTime()
    {
        // Values are rounded up, so 59.2 s shows "60", 61 s shows "2m" and 3601 s shows "2h".
        if (remainingTime < 60)
        {
            timeText.text = Math.Ceiling(remainingTime).ToString("0");
        } else if (remainingTime < 60 * 60)
        {
            timeText.text = Math.Ceiling(remainingTime / 60).ToString("0") + "m";
        } else
        {
            timeText.text = Math.Ceiling(remainingTime / (60 * 60)).ToString("0") + "h";
        }
        
    }
}
