/*
 * Positive effect lasting 30 seconds that heals by damageAmount roughly once a second while it is
 * ticked.
 */
using I2.Loc;
using System;
using UnityEngine;

[Serializable]
public class HOT : BaseStatusEffect {

    private float lastTickTime;

    public HOT() {
        className = "HOT";
        name = LocalizationManager.GetTranslation("StatusEffect/HealOverTime");
        remainingTime = 30;
        icon = "SpellBook01_40";
        type = Type.POSITIVE;
    }

    public override void Begin() {
        base.Begin();
        // A zero start lets the first Tick heal at once.
        lastTickTime = 0f;
    }

    public override void Tick() {
        base.Tick();

        if (lastTickTime + 1f < Time.time) {
            // On a player target it heals every player through GameManager, not just the one it is
            // attached to; a zero amount skips healing.
            if (basePlayerManager != null && damageAmount != 0) {
                GameManager.instance.HealAllPlayer(damageAmount);
            }

            if (baseEnemy != null && damageAmount != 0) {
                baseEnemy.Heal(damageAmount);
            }

            lastTickTime = Time.time;
        }
    }
}
