/*
 * Builds the registry of all skills, one instance each shared by both players, and tracks which
 * skill ids the player has found. It also clears the shared drag element used when dragging skill
 * icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkillManager
{
    private GameObject skillDragElement;
    private UnityEngine.UI.Image skillDragElementImage;
    /// <summary>
    /// Lookup and count include every registered skill, found or not.
    /// </summary>
    private List<Skill> allSkill = new List<Skill>();
    public List<int> foundSkills = new List<int>();

    /// <summary>
    /// Needs the SkillDragElement object in the scene, and skill constructors such as AoeHeal's
    /// look up their own scene objects, so this must run once the scene is loaded.
    /// </summary>
    public SkillManager(GameManager gameManager)
    {
        skillDragElement = GameObject.Find("SkillDragElement");
        skillDragElementImage = skillDragElement.GetComponent<UnityEngine.UI.Image>();
        allSkill.Add(new BasicMeleeAttack(gameManager));
        allSkill.Add(new AoeHeal(gameManager));
        allSkill.Add(new UnholyMight(gameManager));
        allSkill.Add(new MagicArrow(gameManager));
        allSkill.Add(new ChainLightning(gameManager));
        allSkill.Add(new BrutalStrike(gameManager));
        allSkill.Add(new Whirlwind(gameManager));
        allSkill.Add(new Homeward(gameManager));
        allSkill.Add(new Resurrect(gameManager));
        allSkill.Add(new MakeThemBleed(gameManager));
        allSkill.Add(new Fireball(gameManager));
        allSkill.Add(new HealOverTime(gameManager));
        allSkill.Add(new DetectHidden(gameManager));
        allSkill.Add(new Dispel(gameManager));
        allSkill.Add(new SilenceSkill(gameManager));
        allSkill.Add(new HasteSkill(gameManager));
        allSkill.Add(new BlindSkill(gameManager));
        allSkill.Add(new TempSkill1(gameManager));
        allSkill.Add(new TempSkill2(gameManager));
        allSkill.Add(new TempSkill3(gameManager));
        allSkill.Add(new TempSkill4(gameManager));
        allSkill.Add(new TempSkill5(gameManager));
        allSkill.Add(new TempSkill6(gameManager));
        foundSkills.Add(1); // add basic attack from start
    }

    public List<Skill> GetAllSkill()
    {
        return allSkill;
    }

    public void AddSkillToFound(int skillId)
    {
        // Adds without checking, so a repeated id is stored again; IsSkillFoundYet is unaffected.
        foundSkills.Add(skillId);
    }

    public Skill GetSkillById(int skillId)
    {
        // List.Find returns the first skill with this id, or null when none matches.
        return allSkill.Find(item => item.id == skillId);
    }

    public int GetNumberOfSkills()
    {
        return allSkill.Count;
    }
    
    public bool IsSkillFoundYet(int skillId)
    {
        return foundSkills.Contains(skillId);
    }
    
    public void ClearDraggedSkill()
    {
        skillDragElementImage.enabled = false;
        // Resetting the id to 0 makes SkillDropzone ignore a drop.
        skillDragElement.GetComponent<SkillDragElement>().skillId = 0;
    }
}
