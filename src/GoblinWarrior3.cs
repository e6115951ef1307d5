/*
 * Configures a goblin assassin with all five resistances at zero, a localized name, goblin race
 * and one extra drop entry.
 */
using I2.Loc;

public class GoblinWarrior3 : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 0f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 0f;
		resistanceWater = 0f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Goblin Assassin");
		raceType = RaceType.GOBLIN;
		additionalDropsPercentage = 30;
		additionalDrops.Add(10006, 100);
	}
}
