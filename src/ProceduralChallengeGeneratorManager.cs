/*
 * Builds a procedural challenge level with the DunGen runtime generator and sets it up once
 * generation finishes. GenerateDungeon picks the ProceduralLevelData for the requested level,
 * stores it in currentProceduralLevelData, and starts an asynchronous generation with a fresh
 * random seed. Every later step reads that stored data, so it must be set before generation runs.
 * A post-process step registered in OnEnable spawns enemies, mini bosses and their hidden addons
 * during generation, using the generator's own random stream. When the generator reports Complete,
 * the status handler names doors and enemies, moves the player to the teleport point, rolls chest
 * rewards, sets the player light and swaps tile materials, then hides the loading screen.
 */
using UnityEngine;
using DunGen;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.AI;

public class ProceduralChallengeGeneratorManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later copy destroys its own GameObject in Awake.
	/// </summary>
	public static ProceduralChallengeGeneratorManager instance = null; //singleton

	/// <summary>
	/// Order of the enemy-spawning step among DunGen post-process steps registered for the same
	/// phase.
	/// </summary>
	public int priority = 1;

	private RuntimeDungeon runtimeDungeon = null;

	/// <summary>
	/// Level settings chosen by GenerateDungeon; SpawnEnemies and the completion handler both read
	/// it, so they depend on GenerateDungeon having run first.
	/// </summary>
	ProceduralLevelData currentProceduralLevelData = null;

	private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    /// <summary>
    /// Darkens distant geometry for procedural levels and hooks into the generator; OnDisable
    /// undoes both. Needs a RuntimeDungeon on the same GameObject and a main camera.
    /// </summary>
    private void OnEnable()
	{
		//make darker from far distance for procedural levels
		Camera.main.clearFlags = CameraClearFlags.SolidColor;
		Camera.main.farClipPlane = 32f;

		runtimeDungeon = GetComponent<RuntimeDungeon>();
		runtimeDungeon.Generator.OnGenerationStatusChanged += OnDungeonGenerationStatusChanged;
        // BeforeBuiltIn runs SpawnEnemies ahead of DunGen's built-in post-processing, while the
        // generator is still working and before the Complete status arrives.
        runtimeDungeon.Generator.RegisterPostProcessStep(OnPostProcess, priority, PostProcessPhase.BeforeBuiltIn);
    }

	private void OnDisable()
	{
		runtimeDungeon.Generator.OnGenerationStatusChanged -= OnDungeonGenerationStatusChanged;
        runtimeDungeon.Generator.UnregisterPostProcessStep(OnPostProcess);

		// The main camera can be missing when this component is disabled, so the restore to skybox
		// and a far clip of 60 happens only if one exists.
		if(Camera.main)
		{
			Camera.main.clearFlags = CameraClearFlags.Skybox;
	        Camera.main.farClipPlane = 60f;
		}
    }

    private void OnPostProcess(DunGen.DungeonGenerator generator)
    {
    	SpawnEnemies(generator);
    }

    public void GenerateDungeon(int _level, SaveFile saveFile = null)
    {
    	// The level number must match a loaded ProceduralLevelData; its flow and length shape the
    	// layout, and its enemies, rewards, light and materials are used by the later steps.
    	currentProceduralLevelData = ProceduralChallengeManager.instance.proceduralLevelDatas.Find(i => i.level == _level);

    	// Generation is driven only from this method, not automatically when the component starts.
    	runtimeDungeon.GenerateOnStart = false;
        runtimeDungeon.Generator.GenerateAsynchronously = true;
        runtimeDungeon.Generator.DungeonFlow = currentProceduralLevelData.dungeonFlow;
        runtimeDungeon.Generator.ShouldRandomizeSeed = true;
        // A new seed on every call, so repeated runs of the same level get different layouts.
        runtimeDungeon.Generator.RandomizeSeed();
        runtimeDungeon.Generator.LengthMultiplier = currentProceduralLevelData.lengthMultiplier;

        // Runs asynchronously, so this returns before the dungeon exists; the rest of the setup
        // happens in OnPostProcess and OnDungeonGenerationStatusChanged.
        runtimeDungeon.Generate();

        // Posts the generator's seed to chat as the identifier of this run.
        GameManager.instance.AddChatLine("Pit ID:" + runtimeDungeon.Generator.ChosenSeed);
    }

	/// <summary>
	/// Finishes a generated level; it acts only on Complete and ignores every other status.
	/// </summary>
	private void OnDungeonGenerationStatusChanged(DunGen.DungeonGenerator generator, GenerationStatus status)
    {
    	if(status == GenerationStatus.Complete)
    	{
    		//rename doors
    		var doors = (FindObjectsOfType(typeof(Door)) as Door[]);
            // Numbers follow the order FindObjectsOfType returns; for example, three doors become
            // door_1, door_2 and door_3.
            var index = 1;
			foreach (var door in doors)
			{
				door.gameObject.name = "door_" + index;
				index++;
			}

			//rename enemies
			var enemies = (FindObjectsOfType(typeof(BaseEnemy)) as BaseEnemy[]);
			index = 1;
			foreach (var enemy in enemies)
			{
				enemy.gameObject.name = "enemy_" + index;
				index++;
			}

			// Done before rewards and lighting; it places the player at LevelTeleportPoint in the
			// new layout.
			SetPlayerToStartPosition();

			//set chests drop leveling
			Chest[] chests = FindObjectsOfType<Chest>();
			foreach (var chest in chests)
			{
				// Integer Random.Range excludes its upper bound, hence the +1: a minimum of 3 and
				// a maximum of 5 give 3, 4 or 5.
				chest.dropLevel = Random.Range(currentProceduralLevelData.rewardMinDropLevel, currentProceduralLevelData.rewardMaxDropLevel + 1);
			}

			// Both end chests share this one drop level, but each rolls its own rarity through
			// GetItemRarity.
			var endChestDropLevel = Random.Range(currentProceduralLevelData.rewardMinDropLevel, currentProceduralLevelData.rewardMaxDropLevel + 1);

			GameObject.Find("EndChest1").GetComponent<Chest>().isRandom = true;
			GameObject.Find("EndChest1").GetComponent<Chest>().dropLevel = endChestDropLevel;
			GameObject.Find("EndChest1").GetComponent<Chest>().forcedDropRarity = GetItemRarity();
			GameObject.Find("EndChest1").GetComponent<Chest>().forceDropRarity = true;

			GameObject.Find("EndChest2").GetComponent<Chest>().isRandom = true;
			GameObject.Find("EndChest2").GetComponent<Chest>().dropLevel = endChestDropLevel;
			GameObject.Find("EndChest2").GetComponent<Chest>().forcedDropRarity = GetItemRarity();
			GameObject.Find("EndChest2").GetComponent<Chest>().forceDropRarity = true;

			// Random.Range(0, 101) yields 0 to 100; with gearChestPercentage 25, the values 0 to
			// 24 pass, which is 25 of 101 outcomes.
			if(Random.Range(0, 101) < currentProceduralLevelData.gearChestPercentage)
			{	
				// The gear chest's level is rolled separately from the end chests, within the same
				// min–max range.
				Item gearChest = GameManager.instance.inventoryManager.GenerateLockedGearChest(Random.Range(currentProceduralLevelData.rewardMinDropLevel, currentProceduralLevelData.rewardMaxDropLevel + 1));
				GameObject.Find("EndGearChest1").GetComponent<Chest>().isRandom = false;
				GameObject.Find("EndGearChest1").GetComponent<Chest>().items = new List<Item>{gearChest};
			}       
			else
			{
				// When the roll fails, the gear chest is removed from the level entirely.
				Destroy(GameObject.Find("EndGearChest1"));
			}

			//player light color
			GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().lightForProceduralDungeon.SetActive(true);
			// Intensity and color come from the level data, so each level can tint the player's
			// light differently.
			GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().lightForProceduralDungeon.GetComponent<Light>().intensity = currentProceduralLevelData.lightIntensity;
			GameObject.Find("PlayerPrefab").GetComponent<GridMovement>().lightForProceduralDungeon.GetComponent<Light>().color = currentProceduralLevelData.lightColor;

			//change materials
			var proceduralMaterialChangers = (FindObjectsOfType(typeof(ProceduralMaterialChanger)) as ProceduralMaterialChanger[]);
			// Each changer receives the level material that matches its type, so the same tiles
			// are reskinned per level.
			foreach (var proceduralMaterialChanger in proceduralMaterialChangers)
			{
				if(proceduralMaterialChanger.materialType == ProceduralMaterialChanger.MaterialType.Wall)
				{
					proceduralMaterialChanger.ChangeMaterial(currentProceduralLevelData.wallMaterial);
				}
				else if(proceduralMaterialChanger.materialType == ProceduralMaterialChanger.MaterialType.Column)
				{
					proceduralMaterialChanger.ChangeMaterial(currentProceduralLevelData.columnMaterial);
				}
				else if(proceduralMaterialChanger.materialType == ProceduralMaterialChanger.MaterialType.Ceiling)
				{
					proceduralMaterialChanger.ChangeMaterial(currentProceduralLevelData.ceilingMaterial);
				}
				else if(proceduralMaterialChanger.materialType == ProceduralMaterialChanger.MaterialType.Floor)
				{
					proceduralMaterialChanger.ChangeMaterial(currentProceduralLevelData.floorMaterial);
				}
			}

			// Cleared only after every object is set up, so the loading screen and the
			// level-change flag stay on until the level is ready.
			GuiManager.instance.HideProceduralDungeonLoading();
    		GameManager.instance.isLevelChangingInProgress = false;
    		AudioManager.instance.PlayLocalTeleport();

    		// Built last, once the generated layout exists.
    		MinimapManager.instance.GenerateMap();
    	}
    }

    /// <summary>
    /// Rolls 0 to 100: 99 or 100 give LEGENDARY (2 of 101), 91 to 98 give EPIC (8 of 101), and
    /// everything else stays RARE.
    /// </summary>
    private Item.Rarity GetItemRarity()
    {
    	Item.Rarity chestEndRarity = Item.Rarity.RARE;
    	int val = Random.Range(0,101);

    	if(val > 98)
    	{
    		chestEndRarity = Item.Rarity.LEGENDARY;
    	}
    	else if(val > 90)
    	{
    		chestEndRarity = Item.Rarity.EPIC;
    	}
    	else if(val > 80)
    	{
    		chestEndRarity = Item.Rarity.RARE;
    	}

    	return chestEndRarity;
    }

    /// <summary>
    /// Fills shuffled spawn points with regular enemies up to the level's limit, then puts a mini
    /// boss on every mini-boss point, with addons on points that share that point's parent.
    /// </summary>
    private void SpawnEnemies(DunGen.DungeonGenerator generator)
    {
    	// Sorting by random keys shuffles the spawn points; the keys come from the generator's
    	// random stream rather than UnityEngine.Random.
    	var enemyPoints = ((FindObjectsOfType(typeof(EnemySpawnPoint)) as EnemySpawnPoint[]).OrderBy(x => generator.RandomStream.Next()).ToArray());

    	var totalNrOfEnemies = 0;
    	foreach (var enemyPoint in enemyPoints)
    	{
    		//first enemy of big pack
    		var randomEnemyIndex = generator.RandomStream.Next(0, currentProceduralLevelData.enemyPrefabs.Count);
    		EnemyData randomEnemyData = currentProceduralLevelData.enemyDatas[randomEnemyIndex];
    		SpawnEnemy(currentProceduralLevelData.enemyPrefabs[randomEnemyIndex], enemyPoint.transform, generator, randomEnemyData);
    		//second enemy of big pack
    		if(generator.RandomStream.Next(0, 100) > 85)
    		{
    			SpawnEnemy(currentProceduralLevelData.enemyPrefabs[randomEnemyIndex], enemyPoint.transform, generator, randomEnemyData);
        	}
        	// Counts points, not enemies, and the check comes after the increment: with
        	// maximumNumberOfEnemies 20 the loop stops after the 21st point, and paired spawns can
        	// raise the enemy count further.
        	totalNrOfEnemies++;
        	if(totalNrOfEnemies > currentProceduralLevelData.maximumNumberOfEnemies) //limit number of enemies
        	{
        		break;
        	}
    	}

    	//mini bosses
    	if(currentProceduralLevelData.miniBossEnemyDatas.Count > 0)
    	{
    		// This block is skipped when the level has no mini-boss data; otherwise every
    		// mini-boss point gets one boss, picked through the parallel miniBossPrefabs and
    		// miniBossEnemyDatas lists.
    		var miniBossPoints = (FindObjectsOfType(typeof(MiniBossSpawnPoint)) as MiniBossSpawnPoint[]);
    		foreach (var miniBossPoint in miniBossPoints)
    		{
    			var randomEnemyIndex = generator.RandomStream.Next(0, currentProceduralLevelData.miniBossPrefabs.Count);
    			EnemyData randomEnemyData = currentProceduralLevelData.miniBossEnemyDatas[randomEnemyIndex];
    			BaseEnemy enemy = SpawnEnemy(currentProceduralLevelData.miniBossPrefabs[randomEnemyIndex], miniBossPoint.transform, generator, randomEnemyData);
    			enemy.isBoss = true;
    			
    			// The boss faces the same way as its spawn point.
    			enemy.gameObject.transform.rotation = miniBossPoint.transform.rotation;

    			//addons
    			var addonPoints = (FindObjectsOfType(typeof(MiniBossAddonSpawnPoint)) as MiniBossAddonSpawnPoint[]).Where(p => p.transform.parent == miniBossPoint.transform.parent).ToList();

    			// Addon points are grouped by atHealth; points whose value is not 75, 50 or 25 get
    			// no enemy.
    			enemy.activateEnemiesOnHealth75 = SpawnAddons(addonPoints.FindAll(p => p.atHealth == 75), generator);
    			enemy.activateEnemiesOnHealth50 = SpawnAddons(addonPoints.FindAll(p => p.atHealth == 50), generator);
    			enemy.activateEnemiesOnHealth25 = SpawnAddons(addonPoints.FindAll(p => p.atHealth == 25), generator);
    		}
    	}
    }

    /// <summary>
    /// Spawns a regular enemy on each given point, disabled and turned to the point's rotation, and
    /// returns their GameObjects; an empty list gives an empty result.
    /// </summary>
    private List<GameObject> SpawnAddons(List<MiniBossAddonSpawnPoint> addonPoints, DunGen.DungeonGenerator generator)
    {
    	List<GameObject> addons = new List<GameObject>();
    	
    	foreach (var addonPoint in addonPoints)
    	{
			var randomEnemyIndex = generator.RandomStream.Next(0, currentProceduralLevelData.enemyPrefabs.Count);
			EnemyData randomEnemyData = currentProceduralLevelData.enemyDatas[randomEnemyIndex];
			BaseEnemy enemy = SpawnEnemy(currentProceduralLevelData.enemyPrefabs[randomEnemyIndex], addonPoint.transform, generator, randomEnemyData);
			// Kept inactive so it stays hidden until something enables it; the boss holds these
			// objects in its activation lists.
			enemy.gameObject.SetActive(false);		
			enemy.gameObject.transform.rotation = addonPoint.transform.rotation;

			addons.Add(enemy.gameObject);
		}
		return addons;
    }

    /// <summary>
    /// Creates one enemy at a spawn point, gives it its own copy of the EnemyData asset, and
    /// applies procedural defaults; callers set boss flags or rotation afterwards.
    /// </summary>
    private BaseEnemy SpawnEnemy(GameObject enemyPrefab, Transform enemySpawnPoint, DunGen.DungeonGenerator generator, EnemyData enemyData)
    {
    	// Parented to the spawn point's parent, so the enemy sits under the same generated object
    	// as its point.
    	GameObject enemyObject = Instantiate(enemyPrefab, enemySpawnPoint.parent) as GameObject;
        enemyObject.transform.position = enemySpawnPoint.transform.position;

        //create data instance
		EnemyData enemyDataInstance = Instantiate(enemyData);

		//init new isntance before adding any status to it
		enemyObject.GetComponent<BaseEnemy>().SetupAfterSpawn(enemyDataInstance);

        //set random position closer to center
        NavMeshHit hit;
        // Offsets the point by 0 to 0.99 on x and z and searches the NavMesh within 1 unit; on a
        // hit the agent is warped there, otherwise the enemy stays exactly on the spawn point.
        if (NavMesh.SamplePosition(enemySpawnPoint.transform.position + new Vector3(generator.RandomStream.Next(0,100)/100f, 0, generator.RandomStream.Next(0,100)/100f), out hit, 1f, NavMesh.AllAreas)) 
        {
        	enemyObject.GetComponent<BaseEnemy>().navMeshAgent.Warp(hit.position);
        }

        //add defaults for procedural
    	enemyObject.GetComponent<BaseEnemy>().startAggressiveDistance = 30f;
    	// Procedural enemies get fixed aggression distances of 30 and 45, overriding the prefab's
    	// values.
    	enemyObject.GetComponent<BaseEnemy>().endAggressiveDistance = 45f;

    	//optimize
    	enemyObject.GetComponent<Animator>().cullingMode = AnimatorCullingMode.CullUpdateTransforms;

    	return enemyObject.GetComponent<BaseEnemy>();
    }

    /// <summary>
    /// Places the player at LevelTeleportPoint, keeping the player's own height, and aligns the
    /// grid facing with the point's yaw.
    /// </summary>
    private void SetPlayerToStartPosition()
    {
    	//get start transform
        var doorTransform = GameObject.Find("LevelTeleportPoint");
        var gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();

        // Pending movement state is cleared before the position and rotation are overwritten.
        gridMovement.ClearColliders();
        gridMovement.FinishMovingImmediately();

        GameObject player = GameObject.Find("PlayerPrefab");

        player.transform.position = new Vector3(doorTransform.transform.position.x, player.transform.position.y, doorTransform.transform.position.z);
        player.transform.rotation = doorTransform.transform.rotation;

        // The yaw is rounded to whole degrees and snapped: 0, 90, 180 and 270 map to facing 2, 3,
        // 0 and 1; any other yaw keeps the door's rotation and leaves the facing unchanged.
        if(System.Math.Round(doorTransform.transform.eulerAngles.y) == 0)
        {
            player.transform.rotation = Quaternion.Euler(0, 0, 0);
            gridMovement.SetFacing(2);
        }
        if(System.Math.Round(doorTransform.transform.eulerAngles.y) == 90)
        {
            player.transform.rotation = Quaternion.Euler(0, 90, 0);
            gridMovement.SetFacing(3);
        }
        if(System.Math.Round(doorTransform.transform.eulerAngles.y) == 180)
        {
            player.transform.rotation = Quaternion.Euler(0, 180, 0);
            gridMovement.SetFacing(0);
        }
        if(System.Math.Round(doorTransform.transform.eulerAngles.y) == 270)
        {
            player.transform.rotation = Quaternion.Euler(0, 270, 0);
            gridMovement.SetFacing(1);
        }
    }
}
