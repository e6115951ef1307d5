/*
 * Positive status effect lasting 15 seconds; it keeps the base countdown and icon handling
 * unchanged.
 */
using I2.Loc;
using System;

[Serializable]
public class CriticalHitChance : BaseStatusEffect {

    public CriticalHitChance() {
        className = "CriticalHitChance";
        name = LocalizationManager.GetTranslation("StatusEffect/CriticalHitChance");
        remainingTime = 15;
        icon = "yellow_24";
        type = Type.POSITIVE;
    }

}
