/*
 * Central in-game UI controller, kept as one persistent instance that other code reaches through
 * the static instance field. Start force-closes every popup and restores the saved minimap
 * rotation. The loot panel works on its own copy of the offered items: each pickup raises a static
 * event, destroys that item's row and closes the panel once nothing is left. Item info popups
 * close on a repeat click and are placed one frame after opening; page switches, sorting and loot
 * closing all hide them. Inventory and storage pages slide one long content rect in 475-unit
 * steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GuiManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy themselves, so this keeps pointing at the
    /// original across scene loads.
    /// </summary>
    public static GuiManager instance;
    /// <summary>
    /// Static, so subscriptions outlive any single manager object; raised with the picked item
    /// before it leaves the loot list and before its row is destroyed.
    /// </summary>
    public static event Action<Item> lootItemPickedUpAction;

    public Canvas mainCanvas;
    public GameObject inventoryDragElementObject;
    public InventoryDragElement inventoryDragElement;
    public GameObject inventoryHelpPopupGo;
    public GameObject gameOverPanelAtChallengeLevel;

    public TextMeshProUGUI gearScoreLeftText;
    public TextMeshProUGUI gearScoreRightText;

    //main panel
    public RectTransform inventoryRectTransform;
    public RectTransform storageChestRectTransform;
    public Transform inventoryBgTransform;
    public Transform inventoryPanelInventoryContainer;
    public Transform npcPanelInventoryContainer;
    public Transform forgePanelInventoryContainer;
    public Transform storagePanelInventoryContainer;

    //player status
    public GameObject saveInProgressGo;
    public GameObject playerIsBlindedGo;
    public Transform leftPlayerStatusEffectsContainerTransform;
    public Transform rightPlayerStatusEffectsContainerTransform;
    public GameObject statusEffectIconPrefab;

    //enemy status
    public Transform enemyStatusEffectContainerTransform;

    //npc panel
    public TextMeshProUGUI npcTradePanelNpcName;

    //inventory panel currencies
    public TextMeshProUGUI inventoryGoldAmountText;
    public TextMeshProUGUI inventoryGemAmountText;
    public TextMeshProUGUI inventorySpaceAmountText;

    //item info popup
    private bool isItemInfoPopupActive;
    public GameObject itemInfoPopupInventory;
    public GameObject itemInfoPopupCompareLeft;
    public GameObject itemInfoPopupCompareRight;
    private int compareClickAmount;

    //page button lists
    public List<StoragePageButton> storagePageButtons;
    public List<InventoryPageButton> inventoryPageButtons;

    //sorting popup
    public GameObject sortInventorySelectPopupGo;
    public GameObject sortStorageSelectPopupGo;

    //loot panel
    public List<Item> lootSelectItems;
    public int lootSelectGoldAmount;
    public bool lootSelectIsGoldTaken;
    public GameObject lootSelectPanelGo;
    public Transform lootSelectPanelItemContainer;
    public GameObject lootSelectPanelItemPrefab;

    public GameObject proceduralDungeonGeneratingPanel;

    public GameObject uiScalePanelGo;
    public Slider uiScaleSlider;

    //debug panel
    public GameObject debugPanelGo;

    //leaderboard
    public GameObject leaderboardButtonGo;

    //minimap
    public GameObject minimapFullContainer;
    public GameObject minimapSmallContainer;
    /// <summary>
    /// True for any dropdown index other than 0; the index is persisted under the minimapRotation
    /// preference key.
    /// </summary>
    public bool isMinimapRotationTurnedOn;
    public Dropdown minimapRotationDropdown;

    // first app init
    void Awake()
    {
        // A second manager arriving with a newly loaded scene destroys its own object instead of
        // replacing the existing reference.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            // Keeps the UI alive across scene loads, which is why later scenes reuse this
            // instance.
            DontDestroyOnLoad(gameObject.transform);
        }
    }

    void Start()
    {
        // Every popup and panel is forced closed here, so its active state as saved in the scene
        // does not matter at startup.
        CloseInventoryHelpPopup();
        CloseGameOverPanelAtChallengeLevel();

        itemInfoPopupInventory.SetActive(false);
        lootSelectPanelGo.SetActive(false);
        itemInfoPopupCompareLeft.SetActive(false);
        itemInfoPopupCompareRight.SetActive(false);
        sortInventorySelectPopupGo.SetActive(false);
        sortStorageSelectPopupGo.SetActive(false);
        debugPanelGo.SetActive(false);

        uiScalePanelGo.SetActive(false);
        proceduralDungeonGeneratingPanel.SetActive(false);

        GameManager.instance.IsGodModeActive();

        // minimap
        minimapRotationDropdown.value = PlayerPrefs.GetInt("minimapRotation", 0);
        ChangeMinimapRotation(minimapRotationDropdown.value);
        minimapRotationDropdown.onValueChanged.AddListener(delegate
        {
            ChangeMinimapRotation(minimapRotationDropdown.value);
        });

        // The leaderboard button is shown only on Android and iOS players; every other platform
        // hides it.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            leaderboardButtonGo.SetActive(true);
            return;
        }

        leaderboardButtonGo.SetActive(false);
    }

    public void MinimapShowFull()
    {
        MinimapManager.instance.minimapCameraGo.SetActive(true);
        // Full view uses orthographic size 75 against 40 for the small view, so it shows 1.875
        // times the height of the area.
        MinimapManager.instance.minimapCameraGo.GetComponent<Camera>().orthographicSize = 75;
        minimapFullContainer.SetActive(true);
        minimapSmallContainer.SetActive(false);
    }

    public void MinimapShowSmall()
    {
        MinimapManager.instance.minimapCameraGo.SetActive(true);
        MinimapManager.instance.minimapCameraGo.GetComponent<Camera>().orthographicSize = 40;
        minimapFullContainer.SetActive(false);
        minimapSmallContainer.SetActive(true);
    }

    public void MinimapHide()
    {
        // Turning the minimap camera off stops it rendering while both views are hidden.
        MinimapManager.instance.minimapCameraGo.SetActive(false);
        minimapFullContainer.SetActive(false);
        minimapSmallContainer.SetActive(false);
    }

    /// <summary>
    /// Cycles hidden, small, full, hidden: hidden becomes small, small becomes full, and full, the
    /// only remaining visible case, hides.
    /// </summary>
    public void ToggleMinimap()
    {
        AudioManager.instance.UiCommonClick();
        if (!minimapFullContainer.activeSelf && !minimapSmallContainer.activeSelf)
        {
            MinimapShowSmall();
        }
        else if (minimapSmallContainer.activeSelf)
        {
            MinimapShowFull();
        }
        else
        {
            MinimapHide();
        }
    }

    /// <summary>
    /// True in scenes whose map has been found, in the donations level, in daily dungeon and
    /// procedural scenes, and whenever god mode is on.
    /// </summary>
    public bool IsMinimapAvailable()
    {
        if (GameManager.instance.foundMaps.Contains(SceneManager.GetActiveScene().name) || SceneManager.GetActiveScene().name == "level_donations" ||
            GameManager.instance.dailyDungeonManager.IsDailyDungeonScene(SceneManager.GetActiveScene().name) ||
            ProceduralChallengeManager.instance.IsProceduralScene(SceneManager.GetActiveScene().name) ||
            GameManager.instance.IsGodModeActive())
        {
            return true;
        }
        return false;
    }


    public void DebugButtonCullOn()
    {
        // Switches global scene fog on; the matching Off button switches it off.
        RenderSettings.fog = true;
    }

    public void DebugButtonCullOff()
    {
        RenderSettings.fog = false;
    }

    public void DebugButtonDisableAllEnemy()
    {
    }

    public void DebugButtonEnableAllEnemy()
    {
    }

    /// <summary>
    /// Saves the dropdown index and turns rotation on for any index except 0; for example, index 2
    /// gives true.
    /// </summary>
    private void ChangeMinimapRotation(int _value)
    {
        PlayerPrefs.SetInt("minimapRotation", _value);
        if (_value == 0)
        {
            isMinimapRotationTurnedOn = false;
        }
        else
        {
            isMinimapRotationTurnedOn = true;
        }
    }

    /// <summary>
    /// Sets the CanvasScaler blend between matching width (0) and height (1), and saves the value
    /// under uiScaleSlider.
    /// </summary>
    private void ChangeUiScale(float _value)
    {
        PlayerPrefs.SetFloat("uiScaleSlider", _value);
        this.mainCanvas.gameObject.GetComponent<CanvasScaler>().matchWidthOrHeight = _value;
    }

    public void ShowProceduralDungeonLoading()
    {
        // Reset to anchored position zero before showing, so the panel appears at its anchor
        // whatever offset it had before.
        proceduralDungeonGeneratingPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        proceduralDungeonGeneratingPanel.SetActive(true);
    }

    public void HideProceduralDungeonLoading()
    {
        proceduralDungeonGeneratingPanel.SetActive(false);
    }

    public void UpdateInventoryCurrencyText()
    {
        // Shows used space over total slots; for example, 12 used of 40 slots gives 12/40.
        inventorySpaceAmountText.text = GameManager.instance.inventoryManager.inventory.GetUsedSpace() + "/" + GameManager.instance.inventoryManager.GetNumberOfSlots();
        inventoryGoldAmountText.text = GameManager.instance.inventoryManager.inventory.goldAmount.ToString();
        inventoryGemAmountText.text = GameManager.instance.GetCurrentGemAmount().ToString();
    }

    public void ClickOnInventoryCurrencies()
    {
        // A click on the currencies opens the quest panel on its gems entry.
        GameManager.instance.OpenQuestPanel("gems");
    }

    public void OpenLootSelectPanel(List<Item> items)
    {
        // Copied so that later pickups can remove entries without touching the caller's list.
        lootSelectItems = new List<Item>(items);

        // Old rows are cleared first; Unity destroys them at the end of the frame, so they still
        // exist while the new rows are created.
        foreach (Transform child in lootSelectPanelItemContainer)
        {
            Destroy(child.gameObject);
        }

        this.lootSelectPanelGo.SetActive(true);

        foreach (var item in items)
        {
            // One row per offered item, each bound to its item so a pickup can find the row again.
            var foobarLootSelectPanel = Instantiate(lootSelectPanelItemPrefab, lootSelectPanelItemContainer);
            foobarLootSelectPanel.GetComponent<LootSelectPanelItem>().Init(item);
        }
    }

    public void CloseLootSelectPanel()
    {
        // Closing also hides any item info that was opened from a loot row.
        HideItemInfo();
        this.lootSelectPanelGo.SetActive(false);
    }

    public void ItemPickedUpFromLootPanel(Item _pickedUpItem)
    {
        // Subscribers hear about the pickup before the item is removed from the list.
        if (lootItemPickedUpAction != null)
        {
            lootItemPickedUpAction(_pickedUpItem);
        }
        lootSelectItems.Remove(_pickedUpItem);
        // Rows are matched by item reference, and every matching row is destroyed.
        foreach (Transform child in lootSelectPanelItemContainer)
        {
            if (child.GetComponent<LootSelectPanelItem>().item == _pickedUpItem)
            {
                Destroy(child.gameObject);
            }
        }
        // Taking the last item closes the panel automatically.
        if (lootSelectItems.Count == 0)
        {
            CloseLootSelectPanel();
        }
    }

    public void TakeAllButtonAtLootPanel()
    {
        // All offered items are added in one call; if it reports failure, nothing is removed and
        // the panel stays open.
        bool isAddingItemSuccessful = GameManager.instance.inventoryManager.AddItems(lootSelectItems, 0);
        if (isAddingItemSuccessful == true)
        {
            AudioManager.instance.UiItemPositionChange();
            // Iterates over a copy because each pickup removes its item from lootSelectItems,
            // which would break a loop over the live list.
            List<Item> pickedUpItems = new List<Item>(lootSelectItems);
            for (int i = 0; i < pickedUpItems.Count; i++)
            {
                ItemPickedUpFromLootPanel(pickedUpItems[i]);
            }
            HideItemInfo();
            CloseLootSelectPanel();
        }
    }

    public void UpdateStoragePageButtons()
    {
        this.storagePageButtons.ForEach(item => item.UpdateButtonState());
    }

    public void UpdateInventoryPageButtons()
    {
        this.inventoryPageButtons.ForEach(item => item.UpdateButtonState());
    }

    public void SortInventoryButtonClick()
    {
        AudioManager.instance.DecorativeElelmentClick();
        // Toggles the sort popup, and hides any open item info either way.
        if (sortInventorySelectPopupGo.activeSelf)
        {
            sortInventorySelectPopupGo.SetActive(false);
        }
        else
        {
            sortInventorySelectPopupGo.SetActive(true);
        }
        HideItemInfo();
    }

    public void SortInventoryButtonByRarityClick()
    {
        AudioManager.instance.UiItemPositionChange();
        // Jumps back to page 1 and clears new-item marks before sorting, then clears any item held
        // for dragging.
        SwitchInventoryPage(1);
        GameManager.instance.inventoryManager.ClearNewItems();
        GameManager.instance.inventoryManager.SortByRarity();
        sortInventorySelectPopupGo.SetActive(false);
        HideItemInfo();
        GameManager.instance.inventoryManager.ClearDraggableItem();
    }

    public void SortInventoryButtonByLevelClick()
    {
        AudioManager.instance.UiItemPositionChange();
        SwitchInventoryPage(1);
        GameManager.instance.inventoryManager.ClearNewItems();
        GameManager.instance.inventoryManager.SortByLevel();
        sortInventorySelectPopupGo.SetActive(false);
        HideItemInfo();
        GameManager.instance.inventoryManager.ClearDraggableItem();
    }

    public void SortStorageButtonClick()
    {
        AudioManager.instance.DecorativeElelmentClick();
        if (sortStorageSelectPopupGo.activeSelf)
        {
            sortStorageSelectPopupGo.SetActive(false);
        }
        else
        {
            sortStorageSelectPopupGo.SetActive(true);
        }
        HideItemInfo();
    }

    public void SortStorageButtonByRarityClick()
    {
        AudioManager.instance.UiItemPositionChange();
        // Storage sorting also jumps to page 1 first, but leaves new-item marks untouched.
        SwitchStorageChestPage(1);
        StorageChestManager.instance.SortByRarity();
        sortStorageSelectPopupGo.SetActive(false);
        HideItemInfo();
        GameManager.instance.inventoryManager.ClearDraggableItem();
    }

    public void SortStorageButtonByLevelClick()
    {
        AudioManager.instance.UiItemPositionChange();
        SwitchStorageChestPage(1);
        StorageChestManager.instance.SortByLevel();
        sortStorageSelectPopupGo.SetActive(false);
        HideItemInfo();
        GameManager.instance.inventoryManager.ClearDraggableItem();
    }

    /// <summary>
    /// Returns the item that the given player has equipped in the slot matching the item's type, or
    /// null when that slot is empty.
    /// </summary>
    private Item GetCompareItemForPosition(Item _item, CharacterSheetManager.PlayerPosition _position, int _gearSlot)
    {
        Item compareItem = null;
        if (_position == CharacterSheetManager.PlayerPosition.LEFT)
        {
            if (GameManager.instance.characterSheetManager.itemsLeftPlayer.ContainsKey(GetCharacterSheetSlotId(_item.itemType, _gearSlot)))
            {
                compareItem = GameManager.instance.characterSheetManager.itemsLeftPlayer[GetCharacterSheetSlotId(_item.itemType, _gearSlot)];
            }
        }
        else
        {
            if (GameManager.instance.characterSheetManager.itemsRightPlayer.ContainsKey(GetCharacterSheetSlotId(_item.itemType, _gearSlot)))
            {
                compareItem = GameManager.instance.characterSheetManager.itemsRightPlayer[GetCharacterSheetSlotId(_item.itemType, _gearSlot)];
            }
        }
        return compareItem;
    }

    /// <summary>
    /// Maps item types to character sheet slots. Necklaces and rings use slot 1 only when gearSlot
    /// is 1 and slot 2 for any other value; for example, a ring with gearSlot 2 gives RING2. Any
    /// type not listed falls back to WEAPON.
    /// </summary>
    public CharacterSheetManager.SlotId GetCharacterSheetSlotId(Item.ItemType _itemType, int _gearSlot)
    {
        if (_itemType == Item.ItemType.ARMOR)
        {
            return CharacterSheetManager.SlotId.ARMOR;
        }
        else if (_itemType == Item.ItemType.BELT)
        {
            return CharacterSheetManager.SlotId.BELT;
        }
        else if (_itemType == Item.ItemType.BOOTS)
        {
            return CharacterSheetManager.SlotId.BOOTS;
        }
        else if (_itemType == Item.ItemType.BRACERS)
        {
            return CharacterSheetManager.SlotId.BRACERS;
        }
        else if (_itemType == Item.ItemType.CLOAK)
        {
            return CharacterSheetManager.SlotId.CLOAK;
        }
        else if (_itemType == Item.ItemType.GLOVES)
        {
            return CharacterSheetManager.SlotId.GLOVES;
        }
        else if (_itemType == Item.ItemType.HAT)
        {
            return CharacterSheetManager.SlotId.HAT;
        }
        else if (_itemType == Item.ItemType.NECKLACE)
        {
            if (_gearSlot == 1)
            {
                return CharacterSheetManager.SlotId.NECKLACE1;
            }
            else
            {
                return CharacterSheetManager.SlotId.NECKLACE2;
            }
        }
        else if (_itemType == Item.ItemType.RING)
        {
            if (_gearSlot == 1)
            {
                return CharacterSheetManager.SlotId.RING1;
            }
            else
            {
                return CharacterSheetManager.SlotId.RING2;
            }
        }
        else if (_itemType == Item.ItemType.SHIELD)
        {
            return CharacterSheetManager.SlotId.SHIELD;
        }
        return CharacterSheetManager.SlotId.WEAPON;
    }

    /// <summary>
    /// Opens a compare popup only for each player who has an item in the matching slot, then moves
    /// the main info popup to the fixed anchored position (450, -80).
    /// </summary>
    public void ShowComparePopups(Item _item, int gearSlot = 1)
    {
        Item compareItemLeft = GetCompareItemForPosition(_item, CharacterSheetManager.PlayerPosition.LEFT, gearSlot);
        Item compareItemRight = GetCompareItemForPosition(_item, CharacterSheetManager.PlayerPosition.RIGHT, gearSlot);

        if (compareItemLeft != null)
        {
            itemInfoPopupCompareLeft.SetActive(true);
            itemInfoPopupCompareLeft.GetComponent<ItemInfoPopupUi>().Init(compareItemLeft, 0, ItemInfoPopupUi.ClickSource.Compare, CharacterSheetManager.PlayerPosition.LEFT);
        }

        if (compareItemRight != null)
        {
            itemInfoPopupCompareRight.SetActive(true);
            itemInfoPopupCompareRight.GetComponent<ItemInfoPopupUi>().Init(compareItemRight, 0, ItemInfoPopupUi.ClickSource.Compare, CharacterSheetManager.PlayerPosition.RIGHT);
        }

        Vector2 testPos = new Vector2(450, -80);
        itemInfoPopupInventory.GetComponent<RectTransform>().anchoredPosition = testPos;
    }

    /// <summary>
    /// Clicking the item that is already shown closes every info popup and stops. Otherwise the
    /// compare popups are closed, and the info popup is opened at the given position but kept
    /// invisible until SetPopupPosition adjusts it.
    /// </summary>
    public void ShowItemInfo(Item _item, Vector2 _position, ItemInfoPopupUi.ClickSource clickSource, int slotId, CharacterSheetManager.PlayerPosition playerPosition = CharacterSheetManager.PlayerPosition.LEFT)
    {
        AudioManager.instance.DecorativeElelmentClick();

        if (itemInfoPopupInventory.activeSelf && itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>().item == _item)
        {
            HideItemInfo();
            return;
        }

        if (itemInfoPopupCompareLeft.activeSelf || itemInfoPopupCompareRight.activeSelf)
        {
            itemInfoPopupCompareLeft.SetActive(false);
            itemInfoPopupCompareRight.SetActive(false);
        }

        // Alpha 0 keeps the popup hidden during the frame in which its size is still settling, so
        // it is never seen jumping.
        itemInfoPopupInventory.GetComponent<CanvasGroup>().alpha = 0;
        itemInfoPopupInventory.SetActive(true);
        itemInfoPopupInventory.GetComponent<RectTransform>().position = _position;
        itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>().Init(_item, slotId, clickSource, playerPosition);
        // Started by name, so renaming SetPopupPosition is not caught by the compiler.
        this.StartCoroutine("SetPopupPosition");
    }

    private IEnumerator SetPopupPosition()
    {
        yield return null; //wait for frame if item info is not deterministic in its position
        // Height in screen pixels; for example, a sizeDelta height of 300 at scaleFactor 1.5 gives
        // 450.
        float itemInfoPopupHeight = itemInfoPopupInventory.GetComponent<RectTransform>().sizeDelta.y * this.mainCanvas.scaleFactor;
        // Treats the position as the popup's top edge, with the popup extending downward. If the
        // bottom would fall below the screen, the top is raised to exactly the popup height; for
        // example, y 200 with height 450 moves to y 450.
        if (itemInfoPopupInventory.GetComponent<RectTransform>().position.y - itemInfoPopupHeight < 0)
        {
            Vector2 itemInfoPosition = new Vector2(itemInfoPopupInventory.GetComponent<RectTransform>().position.x, itemInfoPopupHeight);
            itemInfoPopupInventory.GetComponent<RectTransform>().position = itemInfoPosition;
        }
        // Made visible only after any adjustment, together with setting the active flag.
        itemInfoPopupInventory.GetComponent<CanvasGroup>().alpha = 1;
        isItemInfoPopupActive = true;
    }

    public void HideItemInfo()
    {
        // Closes the main popup and both compare popups together.
        itemInfoPopupInventory.SetActive(false);
        itemInfoPopupCompareLeft.SetActive(false);
        itemInfoPopupCompareRight.SetActive(false);
    }

    /// <summary>
    /// Each page sits 475 units further down the content, so page n is at y = (n - 1) * 475; for
    /// example, page 3 gives 950. Values outside 1 to 4 leave the position unchanged but still hide
    /// item info.
    /// </summary>
    public void SwitchStorageChestPage(int _page)
    {
        if (_page == 1)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 0);
        }
        else if (_page == 2)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 475);
        }
        else if (_page == 3)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 950);
        }
        else if (_page == 4)
        {
            storageChestRectTransform.anchoredPosition = new Vector2(0, 1425);
        }
        instance.HideItemInfo();
    }

    public void SwitchInventoryPage(int _page)
    {
        // Page buttons are updated before the range check, so even an out-of-range page number
        // reaches them.
        this.inventoryPageButtons.ForEach(item => item.UpdateSelectedState(_page));
        if (_page == 1)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 0);
        }
        else if (_page == 2)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 475);
        }
        else if (_page == 3)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 950);
        }
        else if (_page == 4)
        {
            inventoryRectTransform.anchoredPosition = new Vector2(0, 1425);
        }
        instance.HideItemInfo();
    }

    public void AddEnemyStatusEffect(BaseStatusEffect statusEffect)
    {
        // Enemy and player icons share one prefab; each icon remembers its effect so that removal
        // can find it.
        var statusEffectItem = Instantiate(statusEffectIconPrefab, enemyStatusEffectContainerTransform);
        statusEffectItem.GetComponent<StatusEffectIcon>().Init(statusEffect);
    }

    /// <summary>
    /// Rebuilds the enemy icon row from the enemy's current effects. Old icons are destroyed at the
    /// end of the frame, so the new ones sit beside them during this frame.
    /// </summary>
    public void UpdateEnemyStatusEffects(BaseEnemy enemy)
    {
        foreach (Transform child in enemyStatusEffectContainerTransform)
        {
            Destroy(child.gameObject);
        }

        foreach (BaseStatusEffect statusEffect in enemy.activeStatusEffects)
        {
            AddEnemyStatusEffect(statusEffect);
        }
    }

    public void RemoveEnemyStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in enemyStatusEffectContainerTransform)
        {
            // Matches by effect reference; every icon for that effect is removed.
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void AddLeftPlayerStatusEffect(BaseStatusEffect statusEffect)
    {
        var statusEffectItem = Instantiate(statusEffectIconPrefab, leftPlayerStatusEffectsContainerTransform);
        statusEffectItem.GetComponent<StatusEffectIcon>().Init(statusEffect);
    }

    public void RemoveLeftPlayerStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in leftPlayerStatusEffectsContainerTransform)
        {
            // Same reference match as for enemies, applied to the left player's icon row.
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void AddRightPlayerStatusEffect(BaseStatusEffect statusEffect)
    {
        var statusEffectItem = Instantiate(statusEffectIconPrefab, rightPlayerStatusEffectsContainerTransform);
        statusEffectItem.GetComponent<StatusEffectIcon>().Init(statusEffect);
    }

    public void RemoveRightPlayerStatusEffect(BaseStatusEffect _statusEffect)
    {
        foreach (Transform child in rightPlayerStatusEffectsContainerTransform)
        {
            // Same reference match, applied to the right player's icon row.
            if (child.GetComponent<StatusEffectIcon>().statusEffect == _statusEffect)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void ShowPlayerBlindedOverlay()
    {
        // Already shown, so return early rather than resetting alpha and restarting the fade,
        // which would flicker. A running hide fade is stopped and turned back from where it is,
        // so it does not deactivate the overlay.
        if (playerIsBlindedGo.activeSelf)
        {
            playerIsBlindedGo.GetComponent<CanvasGroup>().DOKill();
            playerIsBlindedGo.GetComponent<CanvasGroup>().DOFade(1, 0.6f).SetEase(Ease.InCubic);
            return;
        }
        else
        {
            // Starting from alpha 0 before activation makes the first visible frame transparent
            // instead of full opacity.
            playerIsBlindedGo.GetComponent<CanvasGroup>().alpha = 0;
            playerIsBlindedGo.SetActive(true);
            playerIsBlindedGo.GetComponent<CanvasGroup>().DOFade(1, 0.6f).SetEase(Ease.InCubic);
        }
    }

    public void HidePlayerBlindedOverlay()
    {
        // The overlay is deactivated only when the fade completes.
        playerIsBlindedGo.GetComponent<CanvasGroup>().DOFade(0, 0.6f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            playerIsBlindedGo.SetActive(false);
        });
    }

    public void ShowSaveInProgress()
    {
        saveInProgressGo.SetActive(true);
        // Full opacity for 0.5 s, then a 0.3 s fade; SetUpdate(true) runs the tween on unscaled
        // time, so it still plays when Time.timeScale is 0.
        saveInProgressGo.GetComponent<CanvasGroup>().alpha = 1;
        saveInProgressGo.GetComponent<CanvasGroup>().DOFade(0, 0.3f).SetDelay(0.5f).SetEase(Ease.InCubic).SetUpdate(true).OnComplete(() =>
        {
            saveInProgressGo.SetActive(false);
        });
    }

    public void UpdateGearScores()
    {
        // Each side shows the same localized label, a space, and that player's gear score.
        gearScoreLeftText.text = LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + GameManager.instance.characterSheetManager.GetGearScoreForLeft();
        gearScoreRightText.text = LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + GameManager.instance.characterSheetManager.GetGearScoreForRight();
    }

    public void OpenGameOverPanelAtChallengeLevel()
    {
        // Reset to anchored position zero before showing, so the panel appears at its anchor
        // whatever offset it had.
        gameOverPanelAtChallengeLevel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        gameOverPanelAtChallengeLevel.SetActive(true);
    }

    public void CloseGameOverPanelAtChallengeLevel()
    {
        gameOverPanelAtChallengeLevel.SetActive(false);
    }

    public void RespawnAfterChallengeLevelDead()
    {
        GameManager.instance.RespawnAfterChallengeLevelDead();
    }

    public void OpenInventoryHelpPopup()
    {
        // Despite its name, this toggles: a second call closes the popup.
        if (inventoryHelpPopupGo.activeSelf)
        {
            inventoryHelpPopupGo.SetActive(false);
        }
        else
        {
            inventoryHelpPopupGo.SetActive(true);
        }
    }

    public void CloseInventoryHelpPopup()
    {
        inventoryHelpPopupGo.SetActive(false);
    }

    public void DevAddXp(int amount)
    {
        // Credits the experience to the left player only.
        GameManager.instance.leftPlayerManager.AddXp(amount);
    }

    public void OpenFacebookUrl()
    {
        // An analytics event is recorded before the external page opens.
        Analytics.CustomEvent("OpenFacebookUrlFromBetaEnd");
        Application.OpenURL("https://www.facebook.com/examplegame/");
    }
}
