/*
 * Sets up a non-trading NPC with six localized dialogue lines, one talk action and a single side
 * quest.
 */
using UnityEngine;

public class GuardAtLevel3 : BaseNpc
{
    public GuardAtLevel3(GameManager gameManager) : base(gameManager)
    {
        fancyName = "Orazio";
        levelLocation = "Tombs of the Cruel Wolf Level 2";
        canTrade = false;

        talkRows.Add(1, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line1"));
        talkRows.Add(2, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line2"));
        talkRows.Add(3, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line3"));
        talkRows.Add(4, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line4"));
        talkRows.Add(5, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line5"));
        talkRows.Add(6, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel3/Line6"));
        
        talkActions.Add(3, new TalkAction(gameManager, TalkAction.Type.GIVE_ITEM_GUARD_AT_LEVEL_3, 0, 0, 9001));
        
        // Fetched through GameManager.instance, which must already exist when this constructor
        // runs.
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(3));
    }
}
