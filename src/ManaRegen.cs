/*
 * Positive status effect lasting 15 seconds; it relies entirely on the base countdown and icon
 * handling.
 */
using I2.Loc;
using System;

[Serializable]
public class ManaRegen : BaseStatusEffect {

    public ManaRegen() {
        className = "ManaRegen";
        name = LocalizationManager.GetTranslation("StatusEffect/ManaRegen");
        remainingTime = 15;
        icon = "SGI_addons_170";
        type = Type.POSITIVE;
    }
}
