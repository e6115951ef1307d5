/*
 * Configures a goblin guard with 10 physical resistance and no others, a localized name, goblin
 * race and one extra drop entry.
 */
using I2.Loc;

public class GoblinWarrior2 : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 10f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 0f;
		resistanceWater = 0f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Goblin Guard");
		raceType = RaceType.GOBLIN;
		additionalDropsPercentage = 30;
		additionalDrops.Add(10006, 100);
	}
}
