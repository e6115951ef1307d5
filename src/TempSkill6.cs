/*
 * Defines skill 306 with a name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; behaviour comes from Skill.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TempSkill6 : Skill
{
    public TempSkill6(GameManager gameManager) : base(gameManager)
    {
        this.id = 306;
        this.name = "Turn to Ash";
        this.image = "red_32";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
