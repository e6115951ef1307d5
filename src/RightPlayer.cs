/*
 * Player manager for the right-hand hero. SetUp binds it to the Hero2 UI elements, names the hero
 * and loads default stats; Start sets the strike effect offsets, hides the cast bar and starts
 * mana regeneration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RightPlayer : BasePlayerManager
{
    public override void SetUp()
    {
        // Each lookup needs an active scene object with exactly this Hero2 name, because
        // GameObject.Find skips inactive objects.
        castBarPanel = GameObject.Find("Hero2CastBarPanel");
        hpBarImage = GameObject.Find("Hero2HpBar").GetComponent<Image>();
        manaBarImage = GameObject.Find("Hero2ManaBar").GetComponent<Image>();
        castBarImage = GameObject.Find("Hero2CastBar").GetComponent<Image>();
        skullImage = GameObject.Find("Hero2Dead").GetComponent<Image>();
        bloodImage = GameObject.Find("Hero2Blood").GetComponent<Image>();
        levelUpImage = GameObject.Find("Hero2LevelUp").GetComponent<Image>();
        hpText = GameObject.Find("Hero2HpText").GetComponent<TextMeshProUGUI>();
        manaText = GameObject.Find("Hero2ManaText").GetComponent<TextMeshProUGUI>();
        damageAmountText = GameObject.Find("Hero2DamageAmountText").GetComponent<TextMeshProUGUI>();
        damageAmountTextGo = GameObject.Find("Hero2DamageAmountText");
        damageAmountText.text = "";

        stat.name = "Umwald";
        playerPosition = "right";
        stat.SetupDefaultValues();
    }

    void Start()
    {
        strikeEffectPositionShift = 0.5f;
        strikeEffectRotationShift = 240f;

        HideCastBar();

        // The coroutine runs on gameManager, and its handle is kept in regenManaCoroutine.
        regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
    }
}
