/*
 * Builds the fixed catalogue of side quests in its constructor, then lays saved progress over it
 * and moves goals forward as the game reports kills and pickups. Quests are looked up by id.
 * Definitions exist only in code, and LoadQuestDataFromSave copies just the progress fields from
 * saved quests whose id matches. EnemyKilled raises the matching kill counters of started quests.
 * Both EnemyKilled and ItemPickedUp announce, once per quest, that all goals are reached, using
 * isGoalsReachedMessageShowed as the latch.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SideQuestManager
{
    /// <summary>
    /// Holds the quests in construction order. The ids set below are unique, and GetById returns
    /// the first match.
    /// </summary>
    public List<SideQuest> sideQuests = new List<SideQuest>();

    /// <summary>
    /// Each quest follows the same pattern: set id, level and giver, add goals, add rewards, set
    /// the English name and description, then add it to the list. The sideQuest, sideQuestGoal and
    /// sideQuestReward variables are given new objects for each entry, so every quest owns its own
    /// goal and reward instances.
    /// </summary>
    public SideQuestManager()
    {
        // Side Quest 1
        SideQuest sideQuest = new SideQuest();
        // The id builds the localization keys and is the match key when loading saves, so changing
        // it cuts existing saved progress off from this quest.
        sideQuest.id = 1;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";

        SideQuestGoal sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        // EnemyKilled counts this goal for every killed enemy whose raceType is SKELTON while the
        // quest is started.
        sideQuestGoal.amountToKill = 7;
        sideQuest.goals.Add(sideQuestGoal);

        SideQuestReward sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        // Reward item ids refer to the item catalogue; this class only stores them.
        sideQuestReward.itemId = 20001;
        sideQuest.rewards.Add(sideQuestReward);

        // English text kept on the object. The localized getters read keys built from the id
        // instead, so they do not return these strings.
        sideQuest.name = "There are too many";
        sideQuest.description = "I've been ordered to deal with a recent threat to our lands, but I'm afraid the reports were wrong. The reports mentioned only a few, but there are about a dozen of them. I need you to kill those disgusting skeletons. Unfortunately I cannot join you, but I have faith in you, I don't think you'll have much troubles dealing with those. I'll make sure to reward you greatly once you return.";

        sideQuests.Add(sideQuest);

        // Side Quest 2
        // the torturer
        sideQuest = new SideQuest();
        sideQuest.id = 2;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";

        sideQuestGoal = new SideQuestGoal();
        // Two collect goals follow. The quest's goals are reached only when both item counts are
        // met at the same time.
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10000;
        sideQuestGoal.itemAmountToCollect = 1;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10001;
        sideQuestGoal.itemAmountToCollect = 1;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 20000;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuestReward = new SideQuestReward();
        // A quest can mix reward types. This one has an item reward and a gold reward, each as its
        // own SideQuestReward.
        sideQuestReward.rewardType = SideQuestReward.RewardType.GOLD;
        sideQuestReward.gold = 150;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Torture for Professionals";
        sideQuest.description = "Everyone knows I am really good at torturing, but you know we never have to stop learning! If you can find me some books about torturing I will be thankful.";

        sideQuests.Add(sideQuest);

        // Side Quest 3
        // the spider
        sideQuest = new SideQuest();
        sideQuest.id = 3;
        // With requiredLevel 3, IsSelectable and IsLevelRequirementMet are true only once either
        // player reaches level 3.
        sideQuest.requiredLevel = 3;
        sideQuest.giverNpcLocation = "Tombs of the Cruel Wolf Level 2";
        sideQuest.giverNpcName = "Orazio";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.SPIDER;
        sideQuestGoal.amountToKill = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 10001;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "They have 8 legs!";
        sideQuest.description = "I really hate them! If you can kill 5 spiders I can give you this old book.";

        sideQuests.Add(sideQuest);

        // Side Quest 4
        // spider eyes
        sideQuest = new SideQuest();
        sideQuest.id = 4;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10002;
        sideQuestGoal.itemAmountToCollect = 10;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        // Item 10003 is also the goal of quest 5. Both goals read the same inventory count, so
        // holding 10 of it meets this goal of 8 and quest 5's goal of 10 together.
        sideQuestGoal.itemIdToCollect = 10003;
        sideQuestGoal.itemAmountToCollect = 8;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 20002;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Eyes an skulls";
        sideQuest.description = "Yes, I need spider eyes and skeleton skulls. I know you don't believe me, but it is an important ingredient for potions, I will give them to my wizard friend when I can get out of here.";

        sideQuests.Add(sideQuest);

        // Side Quest 5
        // skeleton skull
        sideQuest = new SideQuest();
        sideQuest.id = 5;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Blacksmith";
        sideQuest.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10003;
        sideQuestGoal.itemAmountToCollect = 10;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 7004;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        // The same item id is added again as a second, separate reward entry.
        sideQuestReward.itemId = 7004;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Materials";
        sideQuest.description = "Skeleton skull is a valuable material for some of the equipment I make. If you bring me some, I will give you two of my rarest potions.";

        sideQuests.Add(sideQuest);

        // Side Quest 6
        sideQuest = new SideQuest();
        sideQuest.id = 6;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Blacksmith";
        sideQuest.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        // SKELTON is also the target in quests 1 and 10. One kill raises the counter in every one
        // of these quests that is started.
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        sideQuestGoal.amountToKill = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 30001;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 30002;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 7005;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Out of control";
        sideQuest.description = "Vile creatures have crept up in our lands. Reports of attacks are trickling in slowly, but we cannot afford to sit back idly. This could get out of control very quickly. Hero, seek them out and deal with those beings. My duties prevent me from going with you, but I doubt I'd be needed anyway.";

        sideQuests.Add(sideQuest);

        // Side Quest 7
        // ogre
        sideQuest = new SideQuest();
        sideQuest.id = 7;
        // requiredLevel 4 keeps this quest unavailable until either player reaches level 4.
        sideQuest.requiredLevel = 4;
        sideQuest.giverNpcLocation = "Blacksmith";
        sideQuest.giverNpcName = "Kikdrad Greyflayer";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.OGRE;
        sideQuestGoal.amountToKill = 8;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 20003;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Ogres";
        sideQuest.description = "How dare they steal from me? How dare they! Filthy miscreants. Retribution and vengeance are necessary, please unleash it upon those terrible ogres.";

        sideQuests.Add(sideQuest);

        // Side Quest 8
        // special ingredients
        sideQuest = new SideQuest();
        sideQuest.id = 8;
        sideQuest.requiredLevel = 3;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        // This is the first of three collect goals of 2 items each. All three must be met
        // together.
        sideQuestGoal.itemIdToCollect = 30012;
        sideQuestGoal.itemAmountToCollect = 2;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 30013;
        sideQuestGoal.itemAmountToCollect = 2;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 30014;
        sideQuestGoal.itemAmountToCollect = 2;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 50000;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Special ingredients";
        sideQuest.description = "I really need some special ingredients, if you can bring me all of them I will give you one of the Legendary Knowledge Elixir!";

        sideQuests.Add(sideQuest);

        // Side Quest 9
        // golem shards
        sideQuest = new SideQuest();
        sideQuest.id = 9;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Forsaken Tunnels";
        sideQuest.giverNpcName = "Rodmund";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10004;
        sideQuestGoal.itemAmountToCollect = 15;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 10005;
        sideQuestGoal.itemAmountToCollect = 15;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        // ARTIFACT rewards use artifactId, so itemId and gold stay 0.
        sideQuestReward.rewardType = SideQuestReward.RewardType.ARTIFACT;
        sideQuestReward.artifactId = 2;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "An useless object";
        sideQuest.description = "I have it for ages, but I can't do anything with it. Some says it's valuable. Do you need it? Bring me Golem shards.";

        sideQuests.Add(sideQuest);

        // Side Quest 10
        // easy money
        sideQuest = new SideQuest();
        sideQuest.id = 10;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";
        // As a repeatable quest, GetLocalizedName adds the repeatable suffix. minutesBetweenRepeat
        // sets the wait that GetNextAcceptableTime counts down from lastCompletedDateTime.
        sideQuest.isRepeatable = true;
        sideQuest.minutesBetweenRepeat = 1;

        sideQuestGoal = new SideQuestGoal();
        // Three kill goals on different races follow, each with its own amountKilled, so kills of
        // one race never count toward another.
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.SKELTON;
        sideQuestGoal.amountToKill = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.OGRE;
        sideQuestGoal.amountToKill = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.KILL_MONSTER;
        sideQuestGoal.enemyRaceToKill = BaseEnemy.RaceType.SPIDER;
        sideQuestGoal.amountToKill = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.GOLD;
        sideQuestReward.gold = 250;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Easy money";
        sideQuest.description = "Just kill them.";

        sideQuests.Add(sideQuest);

        // Side Quest 11
        // mushroom
        sideQuest = new SideQuest();
        sideQuest.id = 11;
        sideQuest.requiredLevel = 1;
        sideQuest.giverNpcLocation = "Near the blacksmith";
        sideQuest.giverNpcName = "Rath Highrock";

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 30033;
        sideQuestGoal.itemAmountToCollect = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestGoal = new SideQuestGoal();
        sideQuestGoal.sideQuestGoalType = SideQuestGoal.SideQuestGoalType.COLLECT_ITEM;
        sideQuestGoal.itemIdToCollect = 30034;
        sideQuestGoal.itemAmountToCollect = 5;
        sideQuest.goals.Add(sideQuestGoal);

        sideQuestReward = new SideQuestReward();
        sideQuestReward.rewardType = SideQuestReward.RewardType.ITEM;
        sideQuestReward.itemId = 50003;
        sideQuest.rewards.Add(sideQuestReward);

        sideQuest.name = "Need more space";
        sideQuest.description = "I can show you the way how you can upgrade your storage chest space. Just bring me some mushrooms.";

        sideQuests.Add(sideQuest);

        // Placeholders
        sideQuest = new SideQuest();
        // Placeholders have isSelectable false, so IsSelectable is false for them. They have no
        // goals, so isGoalsReached returns true. Their localized getters use keys with ids 1000 to
        // 1004.
        sideQuest.id = 1000;
        sideQuest.isSelectable = false;
        sideQuest.name = "Placeholder";
        sideQuests.Add(sideQuest);

        sideQuest = new SideQuest();
        sideQuest.id = 1001;
        sideQuest.isSelectable = false;
        sideQuest.name = "Placeholder";
        sideQuests.Add(sideQuest);

        sideQuest = new SideQuest();
        sideQuest.id = 1002;
        sideQuest.isSelectable = false;
        sideQuest.name = "Placeholder";
        sideQuests.Add(sideQuest);

        sideQuest = new SideQuest();
        sideQuest.id = 1003;
        sideQuest.isSelectable = false;
        sideQuest.name = "Placeholder";
        sideQuests.Add(sideQuest);

        sideQuest = new SideQuest();
        sideQuest.id = 1004;
        sideQuest.isSelectable = false;
        sideQuest.name = "Placeholder";
        sideQuests.Add(sideQuest);
    }

    /// <summary>
    /// Copies progress from saved quests onto the catalogue entries with the same id, while
    /// definition fields stay as the constructor set them. Saved quests whose id is not in the
    /// catalogue are ignored, and a null list leaves every quest at its defaults.
    /// </summary>
    public void LoadQuestDataFromSave(List<SideQuest> sideQuestsFromSave)
    {
        if (sideQuestsFromSave == null)
        {
            return;
        }
        foreach (var sideQuest in sideQuests)
        {
            // Find returns the first saved quest with this id, or null when the save has none, in
            // which case this quest keeps its defaults.
            var fromSaveElement = sideQuestsFromSave.Find(item => item.id == sideQuest.id);
            if (fromSaveElement != null)
            {
                sideQuest.isCompleted = fromSaveElement.isCompleted;
                sideQuest.isStarted = fromSaveElement.isStarted;
                sideQuest.isGoalsReachedMessageShowed = fromSaveElement.isGoalsReachedMessageShowed;
                sideQuest.lastCompletedDateTime = fromSaveElement.lastCompletedDateTime;
                for (int i = 0; i < sideQuest.goals.Count; i++)
                {
                    // Goals are matched by position, not by type. Example: if the save holds one
                    // goal and the catalogue quest has three, goal 0 gets the saved count and
                    // goals 1 and 2 stay at 0. Extra saved goals are ignored.
                    if (fromSaveElement.goals != null && i < fromSaveElement.goals.Count && fromSaveElement.goals[i] != null)
                    {
                        // Only amountKilled is restored, since item goals take their count from
                        // the inventory.
                        sideQuest.goals[i].amountKilled = fromSaveElement.goals[i].amountKilled;
                    }
                }
            }
        }
    }

    public SideQuest GetById(int id)
    {
        // Returns null when no quest has the id.
        return sideQuests.Find(item => item.id == id);
    }

    public List<SideQuest> GetAll()
    {
        // Returns the manager's own list, so changes made through it change the catalogue.
        return this.sideQuests;
    }

    public void EnemyKilled(BaseEnemy enemy)
    {
        // Only started quests are considered; FindAll builds a new list of them.
        List<SideQuest> sideQuestsPassed = sideQuests.FindAll(sq => sq.isStarted == true);
        foreach (var sideQuest in sideQuestsPassed)
        {
            foreach (var goal in sideQuest.goals)
            {
                // Matching uses the goal type and raceType only, so one kill raises every matching
                // goal in every started quest.
                if (goal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.KILL_MONSTER && goal.enemyRaceToKill == enemy.raceType)
                {
                    goal.amountKilled++;
                }
            }
            // The latch makes each quest announce its goals once. The counter can keep rising past
            // amountToKill after that.
            if (sideQuest.isStarted == true && sideQuest.isGoalsReached() && sideQuest.isGoalsReachedMessageShowed == false)
            {
                sideQuest.isGoalsReachedMessageShowed = true;
                // The floating text is wrapped in a rich-text color tag and shown for 4 seconds.
                // The chat line carries the same message without the tag.
                FloatingTextManager.instance.ShowText("<color=#53FF51>Quest goals reached: " + sideQuest.GetLocalizedName() + "</color>", 4f);
                GameManager.instance.AddChatLine("Quest goals reached: " + sideQuest.GetLocalizedName());
            }
        }
    }

    /// <summary>
    /// Item goals have no counter to update because they read the inventory, so a pickup only needs
    /// the goals-reached check.
    /// </summary>
    public void ItemPickedUp(Item item)
    {
        // Unlike EnemyKilled, this loops over every quest and keeps only started ones through the
        // condition inside.
        foreach (var sideQuest in sideQuests)
        {
            if (sideQuest.isStarted == true && sideQuest.isGoalsReached() && sideQuest.isGoalsReachedMessageShowed == false)
            {
                sideQuest.isGoalsReachedMessageShowed = true;
                FloatingTextManager.instance.ShowText("<color=#53FF51>Quest goals reached: " + sideQuest.GetLocalizedName() + "</color>", 4f);
                GameManager.instance.AddChatLine("Quest goals reached: " + sideQuest.GetLocalizedName());
            }
        }
    }

}
