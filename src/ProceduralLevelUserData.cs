/*
 * Serializable per-level progress: best run time, where 0 means none, and completion count.
 */
using UnityEngine;
using System;

[Serializable]
public class ProceduralLevelUserData 
{
	public int level = 0;
	public float bestTime = 0;
	public int completedCount = 0;
}
