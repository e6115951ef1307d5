/*
 * Configures an ent enemy with physical resistance, a localized name, no drops, a status chance of
 * 40 and Root as its only effect.
 */
using I2.Loc;

public class Ent1 : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 40f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 0f;
		resistanceWater = 0f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Ent");
		raceType = RaceType.ENT;
		disableDrop = true;
		statusEffectChance = 40f;
		statusEffectsToCast.Add("Root");
	}
}
