/*
 * Holds the player's stats plus current and maximum health and mana.
 */
using UnityEngine;

public class Player
{
    public Stat stat;

    public float healthPoints = 200;
    public float maxHealthPoints = 300;

    public float manaPoints = 400;
    public float maxManaPoints = 500;
}
