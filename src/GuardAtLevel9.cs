/*
 * Sets up a non-trading NPC with seven localized dialogue lines keyed 1 to 7, no talk actions and
 * one side quest.
 */
using UnityEngine;

public class GuardAtLevel9 : BaseNpc
{
    public GuardAtLevel9(GameManager gameManager) : base(gameManager)
    {
        fancyName = "Rodmund";
        levelLocation = "Forsaken Tunnels";
        canTrade = false;

        // Each translation is fetched once and stored as a string here, so these lines keep the
        // language that was active when the NPC was built.
        talkRows.Add(1, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line1"));
        talkRows.Add(2, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line2"));
        talkRows.Add(3, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line3"));
        talkRows.Add(4, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line4"));
        talkRows.Add(5, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line5"));
        talkRows.Add(6, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line6"));
        talkRows.Add(7, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel9/Line7"));
        
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(9));
    }
}
