/*
 * Negative effect lasting 50 seconds that damages its target roughly every five seconds, about ten
 * hits in all.
 */
using I2.Loc;
using System;
using UnityEngine;

[Serializable]
public class Poisoned : BaseStatusEffect {

    private float lastDamageTime = 0f;
    private float additionalDamagePercentagePerTick = 0f;
    private float additionalDamagePerTick = 0f;
    private int damagesEveryXSecond = 5;

    public Poisoned() {
        className = "Poisoned";
        name = LocalizationManager.GetTranslation("StatusEffect/Poisoned");
        remainingTime = 50;
        icon = "green_22";
    }

    public override void Begin() {
        base.Begin();
        // A zero start makes the first hit land on the first Tick.
        lastDamageTime = 0f;
    }

    public override void Tick() {
        base.Tick();

        if (lastDamageTime + damagesEveryXSecond < Time.time) {
            if (basePlayerManager != null) {
                // Flat damage wins over a percentage; percentage poison on a player grows by 0.7
                // per hit, e.g. a base of 2 deals 2, then 2.7, then 3.4.
                if (damageAmount != 0) {
                    basePlayerManager.Hurt(damageAmount);
                } else if (damageAmountPercentage != 0) {
                    basePlayerManager.HurtPercentage(damageAmountPercentage + additionalDamagePercentagePerTick);
                    additionalDamagePercentagePerTick += 0.7f;
                }
            }

            // Enemies only take the flat amount.
            if (baseEnemy != null && damageAmount != 0) {
                baseEnemy.Hurt(damageAmount, null);
            }

            lastDamageTime = Time.time;
        }
    }
}
