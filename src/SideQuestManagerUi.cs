/*
 * Drives a single persistent quest panel that lists side quests from the NPC currently opened in
 * GameManager or, in log mode, every started quest from the side quest manager, then shows the
 * details and actions for one selected quest. Each Open method records the mode first, because
 * InitSideQuests, SelectQuest and UpdateButtonStates all branch on it. SelectQuest stores the
 * quest that AcceptQuest, NpcSideQuestsCollectReward and the once-per-second Update refresh then
 * act on. After a quest's state changes, both the detail buttons and the list buttons are
 * refreshed so the two sides agree.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// Panel that shows all quests.
public class SideQuestManagerUi : MonoBehaviour
{

    /// <summary>
    /// Root of the whole panel; Awake hides it, and Update does nothing while it is inactive.
    /// </summary>
    public GameObject npcSideQuestsPanelGo;
    public GameObject npcSideQuestButtonPrefabGo;
    /// <summary>
    /// Right-side placeholder shown until a quest is selected; SelectQuest swaps it for the detail
    /// panel.
    /// </summary>
    public GameObject npcSideQuestsPanelRightSelectQuestGo;
    public GameObject npcSideQuestsPanelRightGo;
    public GameObject npcSideQuestsLeftPanelGo;
    /// <summary>
    /// Shown instead of the list only in log mode when no quest has been started.
    /// </summary>
    public GameObject noQuestsYetPanelGo;

    /// <summary>
    /// Parent of one SideQuestButtonUi per listed quest; InitSideQuests clears and refills it, and
    /// UpdateQuestButtonStates walks it.
    /// </summary>
    public Transform questButtonsContainerTransform;

    public TextMeshProUGUI selectedQuestNameText;
    public TextMeshProUGUI selectedQuestDescriptionText;
    public TextMeshProUGUI selectedQuestGoalsText;
    public TextMeshProUGUI selectedQuestGoldRewardText;
    public Transform selectedQuestItemsRewardContainerTransform;
    /// <summary>
    /// Instantiated once per ITEM reward of the selected quest into the item reward container.
    /// </summary>
    public GameObject sideQuestRewardPrefabGo;

    /// <summary>
    /// Status widgets for the selected quest; UpdateButtonStates hides all of them, then turns on
    /// the ones that fit the mode and the quest state.
    /// </summary>
    public GameObject collectRewardButtonGo;
    public GameObject acceptQuestButtonGo;
    public GameObject completedTextGo;
    public GameObject inProgressGo;
    public GameObject goalsReachedGo;

    /// <summary>
    /// Visible only for a repeatable, not yet started quest whose cooldown has not elapsed, showing
    /// the text from GetNextAcceptableTime.
    /// </summary>
    public TextMeshProUGUI nextAcceptDateTimeText;

    /// <summary>
    /// Time.time of the last throttled refresh in Update; starting at 0 means the first refresh
    /// happens once more than a second of game time has passed.
    /// </summary>
    private float lastUpdateTime = 0;

    public TextMeshProUGUI npcNameText;
    public TextMeshProUGUI npcLocationText;

    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static SideQuestManagerUi instance;

    /// <summary>
    /// Quest shown in the detail panel; it is null until the first SelectQuest, and Update skips
    /// its refresh while it is null.
    /// </summary>
    private SideQuest selectedSideQuest;

    /// <summary>
    /// NPC mode lists one NPC's quests with accept and collect actions; LOG mode lists started
    /// quests and only shows their status.
    /// </summary>
    public enum QuestPanelOpenType
    {
        NPC,
        LOG
    }
    private QuestPanelOpenType panelOpenType;

    private void Awake()
    {
        // Keeps one instance across scene loads: a second copy destroys its own GameObject and
        // returns before touching the static field or the panel.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(transform.gameObject);

        // The panel starts hidden; the Open methods show it.
        npcSideQuestsPanelGo.SetActive(false);
    }

    /// <summary>
    /// Entry point from NPC dialogue; unlike the log entry point, it also closes the NPC talk
    /// panel.
    /// </summary>
    public void OpenNpcSideQuestsPanel()
    {
        // The mode must be set before InitSideQuests, which reads it to choose the quest source.
        panelOpenType = QuestPanelOpenType.NPC;
        InitSideQuests();
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.CloseNpcTalkPanel();
        // The main camera stays off while the panel is open; CloseNpcSideQuestsPanel turns it back
        // on.
        GameManager.instance.mainCamera.enabled = false;
        // Reset to the origin so the panel appears at the same anchored spot each time it opens.
        npcSideQuestsPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        npcSideQuestsPanelGo.SetActive(true);
    }

    public void OpenSideQuestsPanelForLog()
    {
        panelOpenType = QuestPanelOpenType.LOG;
        InitSideQuests();
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.mainCamera.enabled = false;
        npcSideQuestsPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        npcSideQuestsPanelGo.SetActive(true);
    }

    private void InitSideQuests()
    {
        // Buttons from the previous opening are destroyed first; Unity's Destroy takes effect at
        // the end of the frame, so the old children remain under the container during this call.
        foreach (Transform child in questButtonsContainerTransform)
        {
            Destroy(child.gameObject);
        }
        if (panelOpenType == QuestPanelOpenType.NPC)
        {
            // NPC mode lists every quest of the opened NPC whether started or not, and hides the
            // no-quests panel regardless of the list's length.
            foreach (SideQuest sideQuest in GameManager.instance.openedNpc.sideQuests)
            {
                GameObject uiButton = Object.Instantiate(npcSideQuestButtonPrefabGo, questButtonsContainerTransform);
                uiButton.GetComponent<SideQuestButtonUi>().Init(sideQuest);
            }
            noQuestsYetPanelGo.SetActive(false);
            npcSideQuestsLeftPanelGo.SetActive(true);
            npcSideQuestsPanelRightGo.SetActive(false);
            // The right side starts on the select-a-quest placeholder until SelectQuest is called.
            npcSideQuestsPanelRightSelectQuestGo.SetActive(true);
        }
        else
        {
            // Log mode lists only quests with isStarted set; a repeatable quest whose reward was
            // collected is reset to not started and drops out of this list.
            List<SideQuest> quests = GameManager.instance.sideQuestManager.sideQuests.FindAll(quest => quest.isStarted == true);
            foreach (SideQuest sideQuest in quests)
            {
                GameObject uiButton = Object.Instantiate(npcSideQuestButtonPrefabGo, questButtonsContainerTransform);
                uiButton.GetComponent<SideQuestButtonUi>().Init(sideQuest);
            }
            // Repeats the same filter; an empty result hides the list and both right panels,
            // leaving only the no-quests panel.
            if (GameManager.instance.sideQuestManager.sideQuests.FindAll(quest => quest.isStarted == true).Count == 0)
            {
                noQuestsYetPanelGo.SetActive(true);
                npcSideQuestsLeftPanelGo.SetActive(false);
                npcSideQuestsPanelRightGo.SetActive(false);
                npcSideQuestsPanelRightSelectQuestGo.SetActive(false);
            }
            else
            {
                noQuestsYetPanelGo.SetActive(false);
                npcSideQuestsLeftPanelGo.SetActive(true);
                npcSideQuestsPanelRightGo.SetActive(false);
                npcSideQuestsPanelRightSelectQuestGo.SetActive(true);
            }
        }
    }

    // Should be called when state of any quest changed.
    private void UpdateQuestButtonStates()
    {
        foreach (Transform child in questButtonsContainerTransform)
        {
            // Expects each child of the container to carry a SideQuestButtonUi, as InitSideQuests
            // creates them.
            child.gameObject.GetComponent<SideQuestButtonUi>().UpdateState();
        }
    }

    public void CloseNpcSideQuestsPanel()
    {
        GameManager.instance.audioManager.UiCommonClick();
        // Restores the camera disabled by the Open methods and closes any loot overlays before
        // hiding the panel.
        GameManager.instance.mainCamera.enabled = true;
        LootOverlayManager.instance.CloseAll();
        npcSideQuestsPanelGo.SetActive(false);
    }

    public void SelectQuest(SideQuest _sideQuest)
    {
        GameManager.instance.audioManager.UiCommonClick();
        // Swaps the placeholder for the detail view.
        npcSideQuestsPanelRightSelectQuestGo.SetActive(false);
        npcSideQuestsPanelRightGo.SetActive(true);
        LootOverlayManager.instance.CloseAll();
        selectedSideQuest = _sideQuest;
        selectedQuestNameText.text = _sideQuest.GetLocalizedName();
        selectedQuestDescriptionText.text = _sideQuest.GetLocalizedDescription();
        // Goals are joined one per line, each followed by a newline; for example, two goals with
        // texts A and B give "A\nB\n".
        selectedQuestGoalsText.text = "";
        foreach (SideQuestGoal sideQuestGoal in _sideQuest.goals)
        {
            selectedQuestGoalsText.text += sideQuestGoal.GetGoalText(_sideQuest) + "\n";
        }
        // The gold text is cleared first so it stays empty when the quest has no GOLD or ARTIFACT
        // reward; both types assign rather than append, so whichever comes later in the list wins.
        selectedQuestGoldRewardText.text = "";
        foreach (Transform child in selectedQuestItemsRewardContainerTransform)
        {
            Destroy(child.gameObject);
        }
        // Each ITEM reward adds one prefab to the item container, while GOLD and ARTIFACT rewards
        // share the gold text field.
        foreach (SideQuestReward sideQuestReward in selectedSideQuest.rewards)
        {
            if (sideQuestReward.rewardType == SideQuestReward.RewardType.ITEM)
            {
                GameObject uiButton = Object.Instantiate(sideQuestRewardPrefabGo, selectedQuestItemsRewardContainerTransform);
                uiButton.GetComponent<SideQuestItemRewardUi>().Init(sideQuestReward.itemId);
            }
            if (sideQuestReward.rewardType == SideQuestReward.RewardType.GOLD)
            {
                // The gold amount is formatted into the first placeholder of the translated
                // template.
                selectedQuestGoldRewardText.text = string.Format(LocalizationManager.GetTranslation("Dynamic/x gold"), sideQuestReward.gold);
            }
            if (sideQuestReward.rewardType == SideQuestReward.RewardType.ARTIFACT)
            {
                selectedQuestGoldRewardText.text = LocalizationManager.GetTranslation("Dynamic/A useless item.");
            }
        }
        // NPC mode takes the giver's name and location from the open NPC; log mode takes them from
        // the values AcceptQuest stored on the quest.
        if (panelOpenType == QuestPanelOpenType.NPC)
        {
            npcNameText.text = GameManager.instance.openedNpc.fancyName;
            npcLocationText.text = GameManager.instance.openedNpc.levelLocation;
        }
        else
        {
            npcNameText.text = selectedSideQuest.GetLocalizedGiverName();
            npcLocationText.text = selectedSideQuest.GetLocalizedGiverLocation();
        }
        // Runs last so the buttons reflect the quest and mode just stored.
        UpdateButtonStates();
    }

    public void NpcSideQuestsCollectReward()
    {
        GameManager.instance.audioManager.UiCommonClick();
        // Apart from the click sound, nothing happens unless all goals are reached.
        if (selectedSideQuest.isGoalsReached())
        {
            List<SideQuestReward> itemRewards = selectedSideQuest.rewards.FindAll(reward => reward.rewardType == SideQuestReward.RewardType.ITEM);
            // Each ITEM reward needs one empty inventory slot; for example, two ITEM rewards need
            // at least two empty slots, while GOLD and ARTIFACT rewards need none.
            if (itemRewards.Count <= GameManager.instance.inventoryManager.GetEmptySpaceCount())
            {
                // COLLECT_ITEM goals remove their items from the inventory before any reward is
                // handed out.
                foreach (SideQuestGoal sideQuestGoal in selectedSideQuest.goals)
                {
                    if (sideQuestGoal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.COLLECT_ITEM)
                    {
                        GameManager.instance.inventoryManager.RemoveItemById(sideQuestGoal.itemIdToCollect, sideQuestGoal.itemAmountToCollect);
                    }
                }
                foreach (SideQuestReward sideQuestReward in selectedSideQuest.rewards)
                {
                    if (sideQuestReward.rewardType == SideQuestReward.RewardType.ITEM)
                    {
                        // This one reward id is not added to the inventory; instead it sets the
                        // GameManager flag, rebuilds the storage chest slots and shows a message
                        // formatted with 3.
                        if (sideQuestReward.itemId == 50003)
                        {
                            GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed = true;
                            StorageChestManager.instance.BuildSlots();
                            GameManager.instance.ShowOverlayInfoWithBg(
                                string.Format(LocalizationManager.GetTranslation("Dynamic/You got x storage chest space with quest"), 3));
                        }
                        else
                        {
                            GameManager.instance.inventoryManager.AddItemById(sideQuestReward.itemId);
                        }
                        
                    }
                    if (sideQuestReward.rewardType == SideQuestReward.RewardType.GOLD)
                    {
                        GameManager.instance.inventoryManager.AddGold(sideQuestReward.gold);
                    }
                    if (sideQuestReward.rewardType == SideQuestReward.RewardType.ARTIFACT)
                    {
                        GameManager.instance.ArtifactFound(sideQuestReward.artifactId);
                    }
                }
                // The inventory is refreshed once, after all removals and additions.
                GameManager.instance.inventoryManager.UpdateInventory();
                // A repeatable quest is marked completed and then reset at once to not started,
                // with its reached-message flag cleared and its KILL_MONSTER counters zeroed;
                // other goal types keep their fields.
                selectedSideQuest.isCompleted = true;
                if (selectedSideQuest.isRepeatable)
                {
                    selectedSideQuest.isCompleted = false;
                    selectedSideQuest.isStarted = false;
                    selectedSideQuest.isGoalsReachedMessageShowed = false;
                    foreach (SideQuestGoal sideQuestGoal in selectedSideQuest.goals)
                    {
                        if (sideQuestGoal.sideQuestGoalType == SideQuestGoal.SideQuestGoalType.KILL_MONSTER)
                        {
                            sideQuestGoal.amountKilled = 0;
                        }
                    }
                }
                // Stored for every quest in local time from TimeCheatPrevention;
                // UpdateButtonStates adds minutesBetweenRepeat to it to decide when a repeatable
                // quest can be accepted again.
                selectedSideQuest.lastCompletedDateTime = TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
                UpdateButtonStates();
                // Refreshes the list buttons as well as the detail buttons so both show the new
                // state.
                UpdateQuestButtonStates();
            }
            else
            {
                GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
        }
    }

    /// <summary>
    /// Records the opened NPC as the giver so log mode can show it later; the accept button is only
    /// shown in NPC mode.
    /// </summary>
    public void AcceptQuest()
    {
        GameManager.instance.audioManager.UiCommonClick();
        selectedSideQuest.isStarted = true;
        selectedSideQuest.giverNpcName = GameManager.instance.openedNpc.fancyName;
        selectedSideQuest.giverNpcLocation = GameManager.instance.openedNpc.levelLocation;
        // Re-selecting rebuilds the details and buttons, now in the started state.
        SelectQuest(selectedSideQuest);
        UpdateQuestButtonStates();
    }

    /// <summary>
    /// Hides every status widget, then enables the right ones: NPC mode picks accept, in progress,
    /// collect reward or completed, and log mode picks completed, goals reached or in progress, in
    /// that priority.
    /// </summary>
    private void UpdateButtonStates()
    {
        acceptQuestButtonGo.SetActive(false);
        inProgressGo.SetActive(false);
        goalsReachedGo.SetActive(false);
        collectRewardButtonGo.SetActive(false);
        completedTextGo.SetActive(false);

        if (panelOpenType == QuestPanelOpenType.NPC)
        {
            if (selectedSideQuest.isStarted == false)
            {
                if (selectedSideQuest.isRepeatable)
                {
                    acceptQuestButtonGo.SetActive(true);
                    // Cooldown check: for a quest completed at 10:00 with minutesBetweenRepeat 30,
                    // accept becomes interactable only once local time is past 10:30; before that
                    // the button stays visible but disabled, and the next acceptable time is
                    // shown.
                    if (selectedSideQuest.lastCompletedDateTime.AddMinutes(selectedSideQuest.minutesBetweenRepeat) < TimeCheatPrevention.GetDateTimeUTC().ToLocalTime())
                    {
                        nextAcceptDateTimeText.gameObject.SetActive(false);

                        acceptQuestButtonGo.SetActive(true);
                        acceptQuestButtonGo.GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        acceptQuestButtonGo.GetComponent<Button>().interactable = false;

                        nextAcceptDateTimeText.gameObject.SetActive(true);
                        nextAcceptDateTimeText.text = selectedSideQuest.GetNextAcceptableTime();
                    }
                }
                else
                {
                    // A non-repeatable quest that has not been started can be accepted at any
                    // time.
                    nextAcceptDateTimeText.gameObject.SetActive(false);
                    acceptQuestButtonGo.SetActive(true);
                    acceptQuestButtonGo.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                nextAcceptDateTimeText.gameObject.SetActive(false);
                // A started quest with its goals reached shows either the completed text or an
                // active collect button.
                if (selectedSideQuest.isGoalsReached())
                {
                    // If is completed
                    if (selectedSideQuest.isCompleted)
                    {
                        completedTextGo.SetActive(true);
                    }
                    else
                    {
                        collectRewardButtonGo.SetActive(true);
                        collectRewardButtonGo.GetComponent<Button>().interactable = true;
                    }
                }
                else
                {
                    inProgressGo.SetActive(true);
                }
            }
        }
        else
        {
            nextAcceptDateTimeText.gameObject.SetActive(false);
            // Log mode checks isCompleted before the goals, so a completed quest shows the
            // completed text rather than goals reached.
            if (selectedSideQuest.isCompleted)
            {
                completedTextGo.SetActive(true);
            }
            else if (selectedSideQuest.isGoalsReached())
            {
                goalsReachedGo.SetActive(true);
            }
            else
            {
                inProgressGo.SetActive(true);
            }
        }
    }

    void Update()
    {
        // The refresh runs only while the panel is visible and a quest has been selected.
        if (!npcSideQuestsPanelGo.activeSelf)
        {
            return;
        }
        if (selectedSideQuest == null)
        {
            return;
        }
        // Throttled to one refresh per second of Time.time, which keeps the cooldown text and
        // accept button current while the panel stays open.
        if (lastUpdateTime + 1f < Time.time)
        {
            lastUpdateTime = Time.time;
            UpdateButtonStates();
        }
    }
}
