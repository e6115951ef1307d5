/*
 * Defines skill 304 with its name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; all behaviour comes from Skill.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TempSkill4 : Skill
{
    public TempSkill4(GameManager gameManager) : base(gameManager)
    {
        this.id = 304;
        this.name = "Void Ceremony";
        this.image = "yellow_34";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
