/*
 * Sets up a tradable NPC: display name, location label, six localized dialogue lines keyed 1 to 6,
 * two talk actions and three side quests taken by id from the shared side-quest manager.
 */
using UnityEngine;

public class Blacksmith : BaseNpc
{
    public Blacksmith(GameManager gameManager) : base(gameManager)
    {
        fancyName = "Kikdrad Greyflayer";
        levelLocation = "Blacksmith";
        canTrade = true;

        talkRows.Add(1, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line1"));
        talkRows.Add(2, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line2"));
        talkRows.Add(3, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line3"));
        talkRows.Add(4, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line4"));
        talkRows.Add(5, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line5"));
        talkRows.Add(6, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line6"));

        // Talk action keys 2 and 3 match dialogue row keys, so each action shares its number with
        // one of the lines above.
        talkActions.Add(2, new TalkAction(gameManager, TalkAction.Type.TALK_BLACKSMITH_WHY_ARE_YOU_HERE, 0));
        talkActions.Add(3, new TalkAction(gameManager, TalkAction.Type.GIVE_ARTIFACT_BLACKSMITH, 0, 1));
        
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(5));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(6));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(7));
    }
}
