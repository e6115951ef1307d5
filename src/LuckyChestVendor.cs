/*
 * Sets up a tradable NPC at the blacksmith location with one localized dialogue line and no
 * quests.
 */
using UnityEngine;

public class LuckyChestVendor : BaseNpc
{
    public LuckyChestVendor(GameManager gameManager) : base(gameManager)
    {
        fancyName = "Kizmuri Greyflayer";
        levelLocation = "Blacksmith";
        canTrade = true;

        talkRows.Add(1, I2.Loc.LocalizationManager.GetTranslation("NpcTalk/LuckyChestVendor/Line1"));
    }
}
