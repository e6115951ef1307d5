/*
 * Toggles a linked Door when clicked within 5 units of the player, rotating a child named Lever to
 * -35 or +35 degrees on X and recording position 1 (down) or 0 (up). The first time the lever
 * opens the door it also spawns enemies at each spawn point. Daily-dungeon enemies are handed to
 * the route's reward door, which opens once they all die. SetToUp and SetToDown set the pose
 * instantly and leave the door alone.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.AI;

public class DoorLever : MonoBehaviour
{
	[System.Serializable]
	public struct DoorLeverData
	{
		public int position;
	}

	[Tooltip("This is a very silly workaround. I only need it to npc quest. The lever cannot be closed after opening it. It's for the first relic seeking quest")]
	public bool canBeClosed = true;

	[Header("General Settings")]
	public bool showHearText = true;

	[Tooltip("First position is up and second position when is down")]
	public DoorLeverData doorLeverData;

	public GameObject doorGameObject;

	[Header("Enemy settings")]
	public List<Transform> spawnEnemyPoints = new List<Transform>();

	public List<GameObject> enemiesToSpawn = new List<GameObject>();

	public bool isTheSpawnedEnemiesForDailyDungeon = true;

	/// <summary>
	/// Passed to SetupAfterSpawn only when isTheSpawnedEnemiesForDailyDungeon is false.
	/// </summary>
	public EnemyData spawnedenemyData;

	/// <summary>
	/// Ensures enemies spawn only on the first opening, even if the door is later closed and
	/// reopened.
	/// </summary>
	private bool isEnemiesSpawned;

	private GameManager gameManager;

	private GameObject lever;

	private Door door;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Requires a child named Lever, and doorGameObject must carry a Door component.
		lever = base.transform.Find("Lever").gameObject;
		door = doorGameObject.GetComponent<Door>();
	}

	public void SetToDown()
	{
		doorLeverData.position = 1;
		lever.transform.localEulerAngles = new Vector3(-35f, 0f, 0f);
	}

	public void SetToUp()
	{
		doorLeverData.position = 0;
		lever.transform.localEulerAngles = new Vector3(35f, 0f, 0f);
	}

	private void OnMouseDown()
	{
		// Clicks are ignored while the door tweens, so the lever cannot reverse a door mid-motion.
		if (gameManager.IsPointerOverUIObject() || Vector3.Distance(base.transform.position, gameManager.playerPrefab.transform.position) > 5f || door.doorData.isMoving)
		{
			return;
		}
		if (door.doorData.isOpened)
		{
			if (!canBeClosed)
			{
				return;
			}
			// The lever's direction follows the door's isOpened flag rather than its own position,
			// which keeps the two in step.
			doorLeverData.position = 0;
			base.transform.GetComponent<AudioSource>().Play();
			lever.transform.DOLocalRotate(new Vector3(35f, 0f, 0f), 0.7f);
			door.Close();
			if (showHearText)
			{
				FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You hear the sound of a closing door."), 1.5f);
				gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You hear the sound of a closing door."));
			}
		}
		else
		{
			doorLeverData.position = 1;
			base.transform.GetComponent<AudioSource>().Play();
			lever.transform.DOLocalRotate(new Vector3(-35f, 0f, 0f), 0.7f);
			door.Open();
			if (showHearText)
			{
				FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."), 1.5f);
				gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You hear the sound of an opening door."));
			}
			SpawnEnemies();
		}
	}

	private void SpawnEnemies()
	{
		if (!isEnemiesSpawned)
		{
			// The flag is set before the early return, so a lever with no spawn points never tries
			// to spawn again.
			isEnemiesSpawned = true;
			if (spawnEnemyPoints.Count == 0)
			{
				return;
			}
			if (enemiesToSpawn.Count == 0)
			{
				// An empty prefab list is filled from the daily dungeon's enemies.
				enemiesToSpawn.AddRange(GameManager.instance.enemiesForDailyDungeon);
			}
			Transform parent = GameObject.Find("Enemies").transform;
			List<BaseEnemy> list = new List<BaseEnemy>();
			foreach (Transform spawnEnemyPoint in spawnEnemyPoints)
			{
				// Picks a random prefab for each point; the integer Random.Range excludes its
				// upper bound, so the index falls between 0 and Count-1.
				GameObject gameObject = Object.Instantiate(enemiesToSpawn[Random.Range(0, enemiesToSpawn.Count)], parent);
				// The agent is disabled while the transform is moved, because an enabled
				// NavMeshAgent can override a direct position change. Re-enabling it places it at
				// the spawn point.
				gameObject.GetComponent<NavMeshAgent>().enabled = false;
				gameObject.transform.position = spawnEnemyPoint.position;
				gameObject.GetComponent<NavMeshAgent>().enabled = true;
				if (isTheSpawnedEnemiesForDailyDungeon)
				{
					gameObject.GetComponent<BaseEnemy>().SetForDailyDungeon();
					list.Add(gameObject.GetComponent<BaseEnemy>());
				}
				else
				{
					gameObject.GetComponent<BaseEnemy>().SetupAfterSpawn(spawnedenemyData);
				}
			}
			if (isTheSpawnedEnemiesForDailyDungeon)
			{
				// Finds the reward door by a name built from the started route, for example route
				// 2 gives RewardDoorRoute2.
				GameObject.Find("RewardDoorRoute" + GameManager.instance.dailyDungeonManager.startedDungeonRoute).GetComponent<Door>().AddEnemies(list);
			}
		}
	}
}
