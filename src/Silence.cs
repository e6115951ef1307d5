/*
 * Negative status effect lasting eight seconds, using only the base countdown and icon.
 */
using I2.Loc;
using System;

[Serializable]
public class Silence : BaseStatusEffect {

    public Silence() {
        className = "Silence";
        name = LocalizationManager.GetTranslation("StatusEffect/Silence");
        remainingTime = 8;
        icon = "SGI_38";
    }
}
