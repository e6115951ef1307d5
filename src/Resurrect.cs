/*
 * Defines a single-level skill that, when run unsilenced, plays its sound, calls Resurrect on both
 * the left and right player managers, and stops the caster side's heal globe particles. The
 * constructor caches a separate globe object for each side. It deals no damage.
 */
using UnityEngine;
using System;

[Serializable]
public class Resurrect : Skill
{
    public Resurrect(GameManager gameManager) : base(gameManager)
    {
        id = 14;
        name = "Resurrect";
        image = "SpellBook01_34";
        cooldownInSeconds = 6000;
        manaCost = 60;
        castTime = 5;
        requiredLevel = 1;
        description = "Resurrects dead player.";
        maxLevel = 1;
        // Both globe objects must exist under these names when the skill is built, because their
        // components are fetched right away.
        effectObjectLeft = GameObject.Find("SubShield01_heal_globe_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();
        effectObjectRight = GameObject.Find("SubShield01_heal_globe_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
    }

    protected override void DoRun()
    {
        if (this.IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }
        gameManager.audioManager.SkillSound(id, playerPosition);
        // Both player managers are called whichever side casts, so the cast does not depend on
        // which player is dead.
        gameManager.leftPlayerManager.Resurrect();
        gameManager.rightPlayerManager.Resurrect();
        if (playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
        }
    }

    public override float GetDamage()
    {
        return 0;
    }
}
