/*
 * Defines skill 302 with a name, icon, 15-second cooldown, attack type, empty description and 20
 * mana; behaviour comes from Skill.
 */
using System;

[System.Serializable]
public class TempSkill2 : Skill
{
    public TempSkill2(GameManager gameManager) : base(gameManager)
    {
        this.id = 302;
        this.name = "Holy Flux";
        this.image = "SpellBook06_08";
        this.cooldownInSeconds = 15;
        this.type = "attack";
        this.description = "";
        this.manaCost = 20;
    }
}
