/*
 * Negative effect lasting ten seconds that damages its target about once per second while it is
 * ticked.
 */
using I2.Loc;
using System;
using UnityEngine;

[Serializable]
public class Bleeding : BaseStatusEffect {

    private float lastDamageTime = 0f;
    private int damagesEveryXSecond = 1;

    public Bleeding() {
        className = "Bleeding";
        name = LocalizationManager.GetTranslation("StatusEffect/Bleeding");
        remainingTime = 10;
        icon = "red_14";
    }

    public override void Begin() {
        base.Begin();
        // A zero start lets the first Tick deal damage at once, since Time.time is already past
        // one second.
        lastDamageTime = 0f;
    }

    public override void Tick() {
        base.Tick();

        if (lastDamageTime + damagesEveryXSecond < Time.time) {
            if (basePlayerManager != null) {
                // Flat damage wins over a percentage, and an enemy only takes flat damage, so a
                // percentage-only bleed leaves enemies untouched.
                if (damageAmount != 0) {
                    basePlayerManager.Hurt(damageAmount);
                } else if (damageAmountPercentage != 0) {
                    basePlayerManager.HurtPercentage(damageAmountPercentage);
                }
            }

            if (baseEnemy != null && damageAmount != 0) {
                baseEnemy.Hurt(damageAmount, null);
            }

            // The next hit needs strictly more than one second to pass after this one.
            lastDamageTime = Time.time;
        }
    }
}
