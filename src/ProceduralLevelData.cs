/*
 * Designer asset holding one procedural level's settings: its DunGen flow and length, enemy limit
 * and pools, reward levels, gear-chest chance, player light and tile materials.
 */
using UnityEngine;
using DunGen.Graph;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New ProceduralLevelData", menuName = "ProceduralLevelData", order = 52)]
public class ProceduralLevelData : ScriptableObject
{
	public int level = 1;
	public float gearChestPercentage;

	public int rewardMinDropLevel = 1;
	public int rewardMaxDropLevel = 1;

	public DungeonFlow dungeonFlow;

	public float lengthMultiplier = 1;
	public int maximumNumberOfEnemies = 20;
	
	/// <summary>
	/// Paired by index with enemyDatas; the generator reads both lists at the same index.
	/// </summary>
	public List<GameObject> enemyPrefabs;
	public List<EnemyData> enemyDatas;

	public List<GameObject> miniBossPrefabs;
	public List<EnemyData> miniBossEnemyDatas;

	public float lightIntensity = 1.5f;
	public Color32 lightColor = new Color32(255, 255, 255, 255);

	public Material wallMaterial;
	public Material columnMaterial;
	public Material ceilingMaterial;
	public Material floorMaterial;
}
