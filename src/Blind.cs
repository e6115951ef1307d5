/*
 * Negative status effect lasting ten seconds, with only the base countdown and icon handling.
 */
using I2.Loc;
using System;

[Serializable]
public class Blind : BaseStatusEffect {

    public Blind() {
        className = "Blind";
        name = LocalizationManager.GetTranslation("StatusEffect/Blind");
        remainingTime = 10;
        icon = "SpellBook07_04";
    }

}
