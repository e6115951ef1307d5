/*
 * ScriptableObject asset, made from the EnemyData create-menu entry, holding an enemy's base
 * damage, health, XP, drop level, level, attack rate and status resistances.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New EnemyData", menuName = "EnemyData", order = 51)]
public class EnemyData : ScriptableObject
{
    public float baseDamage;
    public float baseHp;
    public int baseXp;
    public int baseDropLevel;

    public int level = 1;
    public float attackRate = 2;

    public float statusResistBleeding;
    public float statusResistBlind;
    public float statusResistCurse;
    public float statusResistSilence;
    public float statusResistWeak;
}
