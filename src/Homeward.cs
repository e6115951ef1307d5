/*
 * Defines a return skill that, when run unsilenced, stops the globe's particle system, plays its
 * sound and teleports to "level1" through the game manager. The constructor looks up the same
 * scene object for both sides and links its SpellProjectile back to this skill. It has a single
 * level and deals no damage.
 */
using UnityEngine;
using System;

[Serializable]
public class Homeward : Skill
{
    public Homeward(GameManager gameManager) : base(gameManager)
    {
        id = 15;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Homeward");
        image = "yellow_26";
        cooldownInSeconds = 2000;
        manaCost = 70;
        castTime = 6;
        requiredLevel = 3;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HomewardDesc");
        maxLevel = 1;
        effectObjectLeft = GameObject.Find("SubShield01_sonic_globe");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();
        effectObjectRight = GameObject.Find("SubShield01_sonic_globe");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        // Both projectile references point to the one component found above, so these two
        // assignments set the same skill link.
        effectObjectSpellProjectileLeft.skill = this;
        effectObjectSpellProjectileRight.skill = this;
    }

    protected override void DoRun()
    {
        if (this.IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }
        if (playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
        }
        gameManager.audioManager.SkillSound(id, playerPosition);
        // The teleport happens whichever side cast the skill, with the second argument passed as
        // false.
        gameManager.TeleportToLevel("level1", false);
    }

    public override float GetDamage()
    {
        return 0;
    }
}
