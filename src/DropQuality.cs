/*
 * Positive status effect lasting 15 seconds that adds nothing to the base countdown and icon
 * handling.
 */
using I2.Loc;
using System;

[Serializable]
public class DropQuality : BaseStatusEffect {

    public DropQuality() {
        className = "DropQuality";
        name = LocalizationManager.GetTranslation("StatusEffect/DropQuality");
        remainingTime = 15;
        icon = "SpellBook06_78";
        type = Type.POSITIVE;
    }
}
