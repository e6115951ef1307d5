/*
 * Positive status effect lasting eight seconds, using only the base countdown and icon handling.
 */
using I2.Loc;
using System;

[Serializable]
public class Haste : BaseStatusEffect {

    public Haste() {
        className = "Haste";
        name = LocalizationManager.GetTranslation("StatusEffect/Haste");
        remainingTime = 8;
        icon = "SpellBookPage09_39";
        type = Type.POSITIVE;
    }
}
