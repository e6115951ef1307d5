/*
 * Defines skill 303 with a name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; behaviour comes from Skill.
 */
using System;

[System.Serializable]
public class TempSkill3 : Skill
{
    public TempSkill3(GameManager gameManager) : base(gameManager)
    {
        this.id = 303;
        this.name = "Division Wave";
        this.image = "SpellBookPage09_105";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
