/*
 * Defines skill 301 with its name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; all behaviour comes from Skill.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TempSkill1: Skill
{
    public TempSkill1(GameManager gameManager) : base(gameManager)
    {
        this.id = 301;
        this.name = "Divinity of Heat";
        this.image = "SpellBook01_26";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
