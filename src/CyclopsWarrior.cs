/*
 * Sets a cyclops enemy's physical, fire and chaos resistances and its localized display name.
 */
using I2.Loc;

public class CyclopsWarrior : BaseEnemy
{
	public override void SetUp()
	{
		resistancePhysical = 40f;
		resistanceFire = 80f;
		resistanceChaos = 20f;
		fancyName = LocalizationManager.GetTranslation("Enemy/Cyclops Warrior");
	}
}
