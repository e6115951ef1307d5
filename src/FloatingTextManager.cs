/*
 * Singleton that shows one floating TextMeshPro message at a time. ShowText resets the text to y
 * -60 and alpha 0, fades it in over 0.4 seconds while sliding to y -115, waits delayTime, then
 * fades it out and hides it. Hide stops everything at once.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
public class FloatingTextManager : MonoBehaviour
{
    public static FloatingTextManager instance;

    private GameObject floatingTextGo;
    private RectTransform floatingTextRT;
    private CanvasGroup floatingTextCanvasGroup;
    private TextMeshProUGUI floatingText;
    float animTime = 0.4f;

    void Awake()
    {
        // A later duplicate destroys its own GameObject immediately so instance keeps the first
        // one; a GameObject named FloatingTextManagerTextGo must exist.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;

        floatingTextGo = GameObject.Find("FloatingTextManagerTextGo");
        floatingText = floatingTextGo.GetComponent<TextMeshProUGUI>();
        floatingTextRT = floatingTextGo.GetComponent<RectTransform>();
        floatingTextCanvasGroup = floatingTextGo.GetComponent<CanvasGroup>();
        floatingTextGo.SetActive(false);
    }

    public void Hide()
    {
        floatingTextCanvasGroup.DOKill();
        floatingTextRT.DOKill();
        floatingTextGo.SetActive(false);
    }

    public void ShowText(string text, float delayTime = 1.5f)
    {
        // Killing tweens on both targets also cancels a pending fade-out from an earlier call, so
        // it cannot hide the new text.
        floatingTextCanvasGroup.DOKill();
        floatingTextRT.DOKill();
        floatingTextGo.SetActive(false);
        
        floatingText.text = text;
        floatingTextRT.anchoredPosition = new Vector2(floatingTextRT.anchoredPosition.x, -60);
        floatingTextCanvasGroup.alpha = 0f;
        
        floatingTextGo.SetActive(true);

        // SetUpdate(true) runs the tweens on unscaled time so they play while Time.timeScale is 0;
        // with the default delay a message lasts 0.4 + 1.5 + 0.4 = 2.3 seconds.
        floatingTextCanvasGroup.DOFade(1f, animTime).SetEase(Ease.OutQuad).SetUpdate(true);
        floatingTextRT.DOAnchorPosY(-115, animTime).SetEase(Ease.OutQuad).SetUpdate(true).OnComplete(() =>
        {
            floatingTextCanvasGroup.DOFade(0f, animTime).SetDelay(delayTime).SetUpdate(true).OnComplete(() =>
            {
                floatingTextGo.SetActive(false);
            });
        });
    }
}
