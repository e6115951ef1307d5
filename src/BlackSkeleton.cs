/*
 * Configures a skeleton enemy with three resistances, a localized name, its race and one extra
 * drop entry.
 */
using I2.Loc;

public class BlackSkeleton : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 31f;
		resistanceFire = 30f;
		resistanceChaos = 20f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Black Skeleton Warrior");
		raceType = RaceType.SKELTON;
		additionalDropsPercentage = 30;
		additionalDrops.Add(10003, 100);
	}
}
