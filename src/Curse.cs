/*
 * Negative status effect lasting 160 seconds, using only the base countdown and icon.
 */
using I2.Loc;
using System;

[Serializable]
public class Curse : BaseStatusEffect {

    public Curse() {
        className = "Curse";
        name = LocalizationManager.GetTranslation("StatusEffect/Curse");
        remainingTime = 160;
        icon = "red_18";
    }

}
