/*
 * Positive status effect lasting 15 seconds; besides its localized name and icon it keeps the base
 * behaviour.
 */
using I2.Loc;
using System;

[Serializable]
public class UnholyMightStatusEffect : BaseStatusEffect {

    public UnholyMightStatusEffect() {
        className = "UnholyMightStatusEffect";
        name = LocalizationManager.GetTranslation("StatusEffect/UnholyMightStatusEffect");
        remainingTime = 15;
        icon = "icon_64x64_56";
        type = Type.POSITIVE;
    }

}
