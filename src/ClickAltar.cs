/*
 * An altar that can be used once per cooldown and shows a decoration object only while it is
 * ready. The last-use time lives in a serializable struct, which UpdateStateAfterLoad copies from
 * save data before refreshing the decoration. A click within 5 units, with the pointer not over
 * UI, plays a sound and then either reports that the power is depleted or applies the configured
 * effect. All time checks use TimeCheatPrevention.GetDateTimeUTC.
 */
using System;
using UnityEngine;

public class ClickAltar : MonoBehaviour
{
    /// <summary>
    /// 3600 * 4 = 14400 seconds, which is four hours.
    /// </summary>
    public int secondsBetweenUses = 3600 * 4;
    
    public float givesAmount = 100f;
    public float givesTime = 10*60f;
   
    [Serializable]
    public struct ClickAltarData
    {
        public DateTime lastUsedDateTime;
    }

    public ClickAltarData clickAltarData;

    public GameObject activeDecorationGo;

    public string statusEffectToGive;


    public void UpdateStateAfterLoad(ClickAltarData clickAltarDataInSave)
    {
        clickAltarData.lastUsedDateTime = clickAltarDataInSave.lastUsedDateTime;

        UpdateStatus();
    }

    private void OnMouseUpAsButton()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5f)
        {
            return;
        }


        AudioManager.instance.DecorativeElelmentClick();

        // The altar is still cooling down while last use plus the cooldown lies in the future. For
        // example, after a use at hour 0 with 14400 s, every click before hour 4 is refused.
        if (clickAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            var text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/The power of the statue is depleted.");
            GameManager.instance.AddChatLine(text);
            FloatingTextManager.instance.ShowText(text, 1.5f);
            return;
        }
        else
        {
            if(statusEffectToGive == "ManaRegen")
            {
                // If either player already has mana regen, this returns before the use time is
                // recorded, so the altar stays ready.
                if(GameManager.instance.leftPlayerManager.IsManaRegenStatusEffectActive() || GameManager.instance.rightPlayerManager.IsManaRegenStatusEffectActive()) {
                    FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Nothing happened."), 1.5f);
                    return;
                }
                else
                {
                    BaseStatusEffect statusEffect;

                    // Each player gets a separate ManaRegen instance, which is added to that
                    // player's list and then bound with SetToPlayer.
                    statusEffect = new ManaRegen();
                    (statusEffect as ManaRegen).damageAmountPercentage = givesAmount;
                    (statusEffect as ManaRegen).remainingTime = givesTime;
                    GameManager.instance.leftPlayerManager.activeStatusEffects.Add(statusEffect);
                    statusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);

                    statusEffect = new ManaRegen();
                    (statusEffect as ManaRegen).damageAmountPercentage = givesAmount;
                    (statusEffect as ManaRegen).remainingTime = givesTime;
                    GameManager.instance.rightPlayerManager.activeStatusEffects.Add(statusEffect);
                    statusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);

                    var text = System.String.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You got x mana regeneration."), givesAmount);

                    FloatingTextManager.instance.ShowText(text, 2.5f);
                    GameManager.instance.AddChatLine(text);
                }
            }
        }

        // This is reached after a grant and also for any effect name other than ManaRegen. In both
        // cases it starts the cooldown and hides the decoration.
        clickAltarData.lastUsedDateTime = TimeCheatPrevention.GetDateTimeUTC();
        UpdateStatus();
    }

    private void UpdateStatus()
    {
        // The decoration is hidden during the cooldown and shown once it has passed. A default,
        // never-set time is far in the past, so the altar counts as ready.
        if (clickAltarData.lastUsedDateTime.AddSeconds(secondsBetweenUses) > TimeCheatPrevention.GetDateTimeUTC())
        {
            activeDecorationGo.SetActive(false);
        }
        else
        {
            activeDecorationGo.SetActive(true);
        }
    }
}
