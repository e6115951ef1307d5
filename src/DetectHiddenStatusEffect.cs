/*
 * Positive status effect lasting 70 seconds; apart from its name and icon it keeps the base
 * behaviour.
 */
using I2.Loc;
using System;

[Serializable]
public class DetectHiddenStatusEffect : BaseStatusEffect {
    public DetectHiddenStatusEffect() {
        className = "DetectHiddenStatusEffect";
        name = LocalizationManager.GetTranslation("StatusEffect/DetectHiddenStatusEffect");
        remainingTime = 70;
        icon = "SpellBook01_01";
        type = Type.POSITIVE;
    }
}
