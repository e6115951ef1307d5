/*
 * Configures the left-hand hero's player manager. SetUp binds its bars, icons and texts by looking
 * up scene objects by name, sets its name and the "left" position, then fills in default stats.
 * Start sets strike effect offsets, hides the cast bar and begins mana regeneration.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeftPlayer : BasePlayerManager
{

    public override void SetUp()
    {
        // Find returns only active objects, and null when none matches, so every named object must
        // be present and active when SetUp runs, or the GetComponent calls throw.
        castBarPanel = GameObject.Find("Hero1CastBarPanel");
        hpBarImage = GameObject.Find("Hero1HpBar").GetComponent<Image>();
        manaBarImage = GameObject.Find("Hero1ManaBar").GetComponent<Image>();
        castBarImage = GameObject.Find("Hero1CastBar").GetComponent<Image>();
        skullImage = GameObject.Find("Hero1Dead").GetComponent<Image>();
        bloodImage = GameObject.Find("Hero1Blood").GetComponent<Image>();
        levelUpImage = GameObject.Find("Hero1LevelUp").GetComponent<Image>();
        hpText = GameObject.Find("Hero1HpText").GetComponent<TextMeshProUGUI>();
        manaText = GameObject.Find("Hero1ManaText").GetComponent<TextMeshProUGUI>();
        damageAmountText = GameObject.Find("Hero1DamageAmountText").GetComponent<TextMeshProUGUI>();
        damageAmountTextGo = GameObject.Find("Hero1DamageAmountText");
        damageAmountText.text = "";


        stat.name = "Harlan";
        playerPosition = "left";

        stat.SetupDefaultValues();
    }

    private void Start()
    {
        strikeEffectPositionShift = -0.5f;
        strikeEffectRotationShift = -40f;
        HideCastBar();

        // The coroutine is started on the GameManager, so it follows that object's lifetime rather
        // than this one's; the handle is kept so it can be stopped there.
        regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
    }
}
