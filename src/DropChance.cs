/*
 * Positive status effect lasting 15 seconds, with only the base countdown and icon handling.
 */
using I2.Loc;
using System;

[Serializable]
public class DropChance : BaseStatusEffect {

    public DropChance() {
        className = "DropChance";
        name = LocalizationManager.GetTranslation("StatusEffect/DropChance");
        remainingTime = 15;
        icon = "SpellBookPage09_97";
        type = Type.POSITIVE;
    }
}
