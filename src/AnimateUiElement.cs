/*
 * Plays an entrance tween on a UI element each time it is enabled. It shifts the RectTransform by
 * moveAmount and tweens it back to where it was, and it can also fade a CanvasGroup from 0 to 1
 * with the same duration, ease and delay.
 */
using DG.Tweening;
using UnityEngine;

public class AnimateUiElement : MonoBehaviour
{
    public float animTime = 0.5f;
    public Ease ease = Ease.InOutQuad;
    public enum AnimType
    {
        SWIPE_FROM_LEFT,
        SWIPE_FROM_BOTTOM,
    }
    public bool isFade;
    public AnimType animType;

    public float moveAmount = 100;

    public float delay;

    private Vector2 originalAnchoredPosition;

    private void OnEnable()
    {
        // The position is read on each enable. An entrance tween still running from the last
        // enable is completed first, so the position read is the layout spot, not a shifted one.
        this.transform.GetComponent<RectTransform>().DOKill(true);
        this.originalAnchoredPosition = this.transform.GetComponent<RectTransform>().anchoredPosition;

        // For example, with moveAmount 100 and a resting y of 20, the element jumps to y 120 and
        // eases down to 20 over animTime, after the delay.
        if (this.animType == AnimType.SWIPE_FROM_BOTTOM)
        {
            this.transform.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, this.moveAmount);

            this.transform.GetComponent<RectTransform>()
            .DOAnchorPosY(this.originalAnchoredPosition.y, this.animTime, false)
            .SetEase(this.ease)
            .SetDelay(this.delay);
        }

        // This branch offsets by +moveAmount on x, so with a positive amount the element starts to
        // the right of its resting spot and moves back.
        if (this.animType == AnimType.SWIPE_FROM_LEFT)
        {
            this.transform.GetComponent<RectTransform>().anchoredPosition += new Vector2(this.moveAmount, 0);

            this.transform.GetComponent<RectTransform>()
            .DOAnchorPosX(this.originalAnchoredPosition.x, this.animTime, false)
            .SetEase(this.ease)
            .SetDelay(this.delay);
        }

        if (this.isFade)
        {
            // A CanvasGroup is added when missing, so the fade works on elements built without
            // one.
            if (this.gameObject.GetComponent<CanvasGroup>() == null)
            {
                this.gameObject.AddComponent<CanvasGroup>();
            }
            this.gameObject.GetComponent<CanvasGroup>().alpha = 0;

            this.gameObject.GetComponent<CanvasGroup>()
           .DOFade(1, this.animTime)
            .SetEase(this.ease)
           .SetDelay(this.delay);
        }

    }

    void Start()
    {

    }
}
