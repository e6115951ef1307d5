/*
 * Keeps one damage text in the enemy info panel: showing sets the text, restores full opacity and
 * fades the panel's CanvasGroup out over one second.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DamageTextManager : MonoBehaviour
{
    public static DamageTextManager instance;

    public GameObject damageTextInEnemyInfoPanelGo;
    public TextMeshProUGUI damageTextInEnemyInfoPanelText;

    private void Awake()
    {
        // A second instance destroys itself, so the first one stays as instance.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        instance = this;
    }

    public void HideDamageText()
    {
        damageTextInEnemyInfoPanelText.text = string.Empty;
    }

    public void ShowDamageText(string text, Transform _showAtTransform)
    {

        // Kills any running fade on the CanvasGroup so a new hit restarts the fade from full
        // opacity.
        DOTween.Kill(damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>());


        damageTextInEnemyInfoPanelText.text = text;
        damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>().alpha = 1;
        damageTextInEnemyInfoPanelGo.GetComponent<CanvasGroup>().DOFade(0, 1).SetEase(Ease.InQuad);

    }
}
