/*
 * Configures a water golem boss whose stats scale with the player when it starts and which reacts
 * to health events. SetupAfterStart sets its health from the strongest weapon the player has
 * equipped or carries, and its damage from the player's max health, then calls SetMaxHealth.
 * Health75Event, HalfHealthEvent and Health25Event spawn their preassigned enemy groups into
 * activatedEnemies. HalfHealthEvent also scales damage by 0.6 and attackRate by 0.5 and grows the
 * model. Health0Event shrinks the model and kills every recorded enemy still alive.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class GolemBossWater : BaseEnemy
{
	public GameObject halfTimeParticleGo;

	public override void SetUp()
	{
		resistancePhysical = 40f;
		resistanceFire = 0f;
		resistanceChaos = 0f;
		resistanceEarth = 0f;
		resistanceWater = 0f;
		fancyName = LocalizationManager.GetTranslation("Enemy/The Hollow Presence");
		raceType = RaceType.GOLEM;
		additionalDropsPercentage = 100;
		additionalDrops.Add(10004, 50);
		additionalDrops.Add(10005, 50);
		// Status chance of 40, drawn from five effects including Curse.
		statusEffectChance = 40f;
		statusEffectsToCast.Add("Bleeding");
		statusEffectsToCast.Add("Blind");
		statusEffectsToCast.Add("Weak");
		statusEffectsToCast.Add("Silence");
		statusEffectsToCast.Add("Curse");
	}

	public override void SetupAfterStart()
	{
		List<Item> list = new List<Item>();
		Item equippedWeapon = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
		Item equippedWeapon2 = GameManager.instance.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
		if (equippedWeapon != null)
		{
			list.Add(equippedWeapon);
		}
		if (equippedWeapon2 != null)
		{
			list.Add(equippedWeapon2);
		}
		if (GameManager.instance.inventoryManager.inventory.itemsDictionary.Count > 0)
		{
			list.AddRange(GameManager.instance.inventoryManager.GetAllWeaponsAsList());
		}
		float num = 0f;
		if (list.Count > 0)
		{
			num = list.Max((Item w) => w.damageMax);
		}
		// With no weapons, or only weapons whose damageMax is 0, 100 is used, giving a base HP of
		// 6000.
		if (num == 0f)
		{
			num = 100f;
		}
		// Example: a best damageMax of 40 gives baseHp 2400, and a player maxHealthPoints of 400
		// gives baseDamage 8.
		localEnemyData.baseHp = num * 60f;
		localEnemyData.baseDamage = GameManager.instance.leftPlayerManager.stat.maxHealthPoints / 50f;
		localEnemyData.baseDropLevel = GameManager.instance.leftPlayerManager.stat.level;
		SetMaxHealth();
	}

	public override void HalfHealthEvent()
	{
		gameManager.audioManager.EnemyHurt(bossScaleUpClips);
		localEnemyData.baseDamage *= 0.6f;
		localEnemyData.attackRate *= 0.5f;
		base.transform.DOScale(new Vector3(1.7f, 1.7f, 1.7f), 2f).OnComplete(delegate
		{
		});
		ActivateHealthEventEnemies(activateEnemiesOnHealth50);
	}

	public override void Health75Event()
	{
		ActivateHealthEventEnemies(activateEnemiesOnHealth75);
	}

	public override void Health25Event()
	{
		ActivateHealthEventEnemies(activateEnemiesOnHealth25);
	}

	public override void Health0Event()
	{
		base.transform.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 2f).OnComplete(delegate
		{
		});
		foreach (BaseEnemy activatedEnemy in activatedEnemies)
		{
			if (!activatedEnemy.isDead)
			{
				activatedEnemy.Die();
			}
		}
	}

	/// <summary>
	/// Spawns each pooled enemy where it already stands and records it so Health0Event can kill it.
	/// An empty pool does nothing.
	/// </summary>
	private void ActivateHealthEventEnemies(List<GameObject> pool)
	{
		if (pool.Count <= 0)
		{
			return;
		}
		foreach (GameObject item in pool)
		{
			BaseEnemy component = item.GetComponent<BaseEnemy>();
			component.Spawn(item.transform.position);
			activatedEnemies.Add(component);
		}
	}
}
