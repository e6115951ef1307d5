/*
 * Sets up a non-trading NPC with one localized dialogue line, no talk actions and six side quests
 * fetched by id.
 */
using UnityEngine;

public class GuardAtLevel1 : BaseNpc
{
    public GuardAtLevel1(GameManager gameManager) : base(gameManager)
    {
        fancyName = "Rath Highrock";
        levelLocation = "Near the blacksmith";
        canTrade = false;

        talkRows.Add(1, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/GuardAtLevel1/Line1"));

        // Quests are added in the listed order, not sorted by id, so quest 10 comes before quest
        // 8.
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(1));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(2));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(4));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(10));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(8));
        sideQuests.Add(GameManager.instance.sideQuestManager.GetById(11));
    }
}
