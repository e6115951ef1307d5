/*
 * Configures a goblin that resists only earth and water, by 50 each, with a localized name, goblin
 * race and one extra drop.
 */
using I2.Loc;

public class GoblinWarrior : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 0f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 50f;
		resistanceWater = 50f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Goblin Warrior");
		raceType = RaceType.GOBLIN;
		additionalDropsPercentage = 30;
		additionalDrops.Add(10006, 100);
	}
}
