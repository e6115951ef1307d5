/*
 * Configures a demon enemy with only physical resistance above zero, a localized name, its race,
 * and drops disabled.
 */
using I2.Loc;

public class Demon1 : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 12f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 0f;
		resistanceWater = 0f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Demon");
		raceType = RaceType.DEMON;
		disableDrop = true;
	}
}
