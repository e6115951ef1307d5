/*
 * Defines skill 305 with its name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; all behaviour comes from Skill.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TempSkill5 : Skill
{
    public TempSkill5(GameManager gameManager) : base(gameManager)
    {
        this.id = 305;
        this.name = "Illusion of the Mind";
        this.image = "violet_02";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
