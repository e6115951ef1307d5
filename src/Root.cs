/*
 * Negative status effect lasting five seconds, using only the base countdown and icon.
 */
using I2.Loc;
using System;

[Serializable]
public class Root : BaseStatusEffect {

    public Root() {
        className = "Root";
        name = LocalizationManager.GetTranslation("StatusEffect/Root");
        remainingTime = 5;
        icon = "SpellBookPage09_16";
    }
}
