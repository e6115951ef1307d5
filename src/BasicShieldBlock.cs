/*
 * Blocking skill: it tweens the caster's shield forward and sets that side's blocking flag. After
 * five seconds it tweens the shield back and clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class BasicShieldBlock : Skill
{
    private GameObject shieldLeft;
    private GameObject shieldRight;
    public BasicShieldBlock(GameManager gameManager) : base(gameManager)
    {
        this.id = 13;
        this.name = "Basic Shield Block";
        this.image = "skill_atlas_59";
        this.cooldownInSeconds = 10;
        this.type = "block";
        this.manaCost = 0;
        this.shieldLeft = GameObject.Find("ShieldLeft");
        this.shieldRight = GameObject.Find("ShieldRight");
    }

    protected override void DoRun()
    {
        if (playerPosition == "left")
        {
            // Shields move toward the center: left to +0.5 and right to -0.5 local X over 0.3
            // seconds, returning to -0.17 and 0.17 in BlockEnd.
            shieldLeft.transform.DOLocalMoveX(0.5f, 0.3f);
            gameManager.leftPlayerManager.isBlocking = true;
        }
        else
        {
            shieldRight.transform.DOLocalMoveX(-0.5f, 0.3f);
            gameManager.rightPlayerManager.isBlocking = true;
        }
        // Skill is not a MonoBehaviour, so the coroutine runs on the game manager. BlockEnd reads
        // playerPosition again when the wait ends, so it acts on the side that last ran this
        // shared instance.
        gameManager.StartCoroutine(BlockEnd());
    }

    public IEnumerator BlockEnd()
    {
        yield return new WaitForSeconds(5.0f);
        if (playerPosition == "left")
        {
            shieldLeft.transform.DOLocalMoveX(-0.17f, 0.5f);
            gameManager.leftPlayerManager.isBlocking = false;
        }
        else
        {
            shieldRight.transform.DOLocalMoveX(0.17f, 0.5f);
            gameManager.rightPlayerManager.isBlocking = false;
        }
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }
}
