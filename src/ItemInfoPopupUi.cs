/*
 * Shows one item's details in a popup and offers actions that depend on where the item was clicked
 * and which panels are open. Init stores the item, its slot index, the click source and the
 * character side, then UpdateElements fills the image, texts and up to three socket rows and
 * decides which action buttons appear. The public action methods move the item between inventory,
 * storage, NPC, forge, loot panel and the two characters' gear through the game's manager
 * singletons, and many end by closing the popup through GuiManager. Compare and Equip share
 * gear-slot state so that equipping targets the slot last compared.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemInfoPopupUi : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// UpdateElements offers buttons only for Inventory, CharacterSheet, StorageChest, NpcInventory
    /// and LootSelectPanel, so the other three sources get no action buttons from it.
    /// </summary>
    public enum ClickSource
    {
        Inventory = 0,
        CharacterSheet = 1,
        StorageChest = 2,
        NpcInventory = 3,
        ForgeResult = 4,
        LootSelectPanel = 5,
        SideQuestRewardUi = 6,
        Compare = 7
    }

    public Image itemImage;
    public TMPro.TextMeshProUGUI itemName;
    public TMPro.TextMeshProUGUI itemDescription;
    public TMPro.TextMeshProUGUI itemStats;


    public GameObject socket1Go;
    public Image socket1Image;
    public Image socket1RarityImage;
    public TMPro.TextMeshProUGUI socket1Text;

    public GameObject socket2Go;
    public Image socket2Image;
    public Image socket2RarityImage;
    public TMPro.TextMeshProUGUI socket2Text;


    public GameObject socket3Go;
    public Image socket3Image;
    public Image socket3RarityImage;
    public TMPro.TextMeshProUGUI socket3Text;

    public GameObject buttonsContainerGo;
    public GameObject buttonPutIntoStorage;
    public GameObject buttonGetFromStorage;
    public GameObject buttonSellToNpc;
    public GameObject buttonBuyFromNpc;
    public GameObject buttonPutIntoForge;
    public GameObject buttonPickUpFromLoot;
    public GameObject buttonUseItem;
    public GameObject buttonCompare;
    public GameObject buttonCompare2;
    public GameObject buttonEquipLeft;
    public GameObject buttonEquipRight;
    public GameObject buttonUnequip;


    //the item to show info for
    public Item item;


    /// <summary>
    /// Index of the item's source slot, read by the action methods: an inventory, storage or NPC
    /// slot, or a character sheet slot that Unequip casts to SlotId.
    /// </summary>
    private int slotId = 0;
    /// <summary>
    /// Gear slot, 1 or 2, that the next Compare click will show; it starts at 1.
    /// </summary>
    private int compareOnGearNumber = 1;
    /// <summary>
    /// Gear slot shown by the latest Compare, which Equip uses; neither this nor
    /// compareOnGearNumber is reset by Init.
    /// </summary>
    private int comparedGearNumber = 1;
    /// <summary>
    /// Which character an equipped item belongs to; Unequip removes the item from this side.
    /// </summary>
    private CharacterSheetManager.PlayerPosition playerPosition;
    private ClickSource clickSource;

    /// <summary>
    /// Must run before the popup is used; the item must be non-null, since UpdateElements reads its
    /// image and sockets at once. The defaults suit an inventory click for the left character.
    /// </summary>
    public void Init(Item _item, int _slotId, ClickSource _clickSource = ClickSource.Inventory, CharacterSheetManager.PlayerPosition _playerPosition = CharacterSheetManager.PlayerPosition.LEFT)
    {
        item = _item;

        clickSource = _clickSource;

        slotId = _slotId;

        playerPosition = _playerPosition;

        UpdateElements();
    }

    /// <summary>
    /// Replaces the compare buttons with one equip button per character. UpdateElements hides both
    /// equip buttons, so this has to be called after Init for them to appear.
    /// </summary>
    public void ShowEquipButtons()
    {
        buttonCompare.SetActive(false);
        buttonCompare2.SetActive(false);

        buttonEquipLeft.SetActive(true);
        buttonEquipRight.SetActive(true);
    }



    private void UpdateElements()
    {
        itemImage.sprite = GameManager.instance.itemsAtlas.GetSprite(item.image);
        itemName.text = item.GetColoredName();
        // The description gets the inventory context only when the source is Inventory; every
        // other source passes an empty context.
        itemDescription.text = item.GetMainDescription(clickSource == ClickSource.Inventory ? "inventory" : "");
        itemStats.text = item.GetStatsDescription();

        // All socket rows start hidden and are then shown up to numberOfSockets: with 2, rows 1
        // and 2 appear and row 3 stays hidden; with 0, none appear.
        socket1Go.SetActive(false);
        socket2Go.SetActive(false);
        socket3Go.SetActive(false);

        if (item.numberOfSockets >= 1)
        {
            socket1Go.SetActive(true);
            socket1Text.text = item.GetSocketDescription(1);
            // A socket item id of 0 means the socket is empty, so its icon is hidden; otherwise
            // the icon is the sprite of the socketed item looked up by id. The rarity image is
            // disabled in both cases.
            if (item.socket1ItemId != 0)
            {
                socket1Image.enabled = true;
                socket1Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket1ItemId).image);
                socket1RarityImage.enabled = false;
            }
            else
            {
                socket1RarityImage.enabled = false;
                socket1Image.enabled = false;
            }
        }

        if (item.numberOfSockets >= 2)
        {
            socket2Go.SetActive(true);
            socket2Text.text = item.GetSocketDescription(2);
            if (item.socket2ItemId != 0)
            {
                socket2Image.enabled = true;
                socket2Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket2ItemId).image);
                socket2RarityImage.enabled = false;
            }
            else
            {
                socket2RarityImage.enabled = false;
                socket2Image.enabled = false;
            }
        }

        if (item.numberOfSockets >= 3)
        {
            socket3Go.SetActive(true);
            socket3Text.text = item.GetSocketDescription(3);
            if (item.socket3ItemId != 0)
            {
                socket3Image.enabled = true;
                socket3Image.sprite = GameManager.instance.itemsAtlas.GetSprite(GameManager.instance.itemManager.GetItemById(item.socket3ItemId).image);
                socket3RarityImage.enabled = false;
            }
            else
            {
                socket3RarityImage.enabled = false;
                socket3Image.enabled = false;
            }
        }

        // Every button is hidden first, so none stays visible from an item this popup showed
        // earlier; the branches below then enable what applies.
        buttonPutIntoStorage.SetActive(false);
        buttonGetFromStorage.SetActive(false);
        buttonSellToNpc.SetActive(false);
        buttonBuyFromNpc.SetActive(false);
        buttonPutIntoForge.SetActive(false);
        buttonPickUpFromLoot.SetActive(false);
        buttonUseItem.SetActive(false);
        buttonCompare.SetActive(false);
        buttonCompare2.SetActive(false);
        buttonEquipLeft.SetActive(false);
        buttonEquipRight.SetActive(false);
        buttonUnequip.SetActive(false);


        // Set when any button is enabled; at the end it decides whether the whole button container
        // is shown.
        bool containsSomething = false;


        // Several buttons can appear together for inventory clicks, one per open panel. For
        // example, with the storage chest open and an NPC panel open for a sellable item, both the
        // storage and the sell buttons show.
        if (clickSource == ClickSource.Inventory)
        {
            if (StorageChestManager.instance.IsPanelOpen())
            {
                buttonPutIntoStorage.SetActive(true);
                containsSomething = true;
            }


            if (GameManager.instance.isNpcPanelOpen && item.IsSellable())
            {
                buttonSellToNpc.SetActive(true);
                containsSomething = true;
            }


            if (MagicForgeManager.instance.isMagicForgeOpen)
            {
                buttonPutIntoForge.SetActive(true);
                containsSomething = true;
            }

            //not any panel open and item can be equipped
            if (!MagicForgeManager.instance.isMagicForgeOpen && !GameManager.instance.isNpcPanelOpen && !StorageChestManager.instance.IsPanelOpen()
                && (
                item.itemType == Item.ItemType.ARMOR ||
                item.itemType == Item.ItemType.BELT ||
                item.itemType == Item.ItemType.BOOTS ||
                item.itemType == Item.ItemType.CLOAK ||
                item.itemType == Item.ItemType.GLOVES ||
                item.itemType == Item.ItemType.HAT ||
                item.itemType == Item.ItemType.NECKLACE ||
                item.itemType == Item.ItemType.RING ||
                item.itemType == Item.ItemType.SHIELD ||
                item.itemType == Item.ItemType.WEAPON ||
                item.itemType == Item.ItemType.BRACERS))
            {
                // Compare is offered only when gear slot 1 for this item type is occupied on at
                // least one of the two characters, so an equipment item with nothing to compare
                // against gets no Compare button.
                if (IsItemTypeEquippedOnAnyCharacter(item.itemType, 1))
                {
                    containsSomething = true;
                    buttonCompare.SetActive(true);
                }
            }

            // Six special abilities share the single Use button, and UseItem branches on the same
            // values.
            if (item.specialAbility == Item.SpecialAbility.LUCKY_CHEST)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }

            if (item.specialAbility == Item.SpecialAbility.MAP)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }

            if (item.specialAbility == Item.SpecialAbility.FORGE_RECIPE)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }

            if (item.specialAbility == Item.SpecialAbility.NOTE)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }

            if (item.specialAbility == Item.SpecialAbility.LOCKED_GEAR_CHEST)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }

            if (item.specialAbility == Item.SpecialAbility.RESET_DAILY_DUNGEON_TIMER)
            {
                buttonUseItem.SetActive(true);
                containsSomething = true;
            }
        }



        // Storage, NPC, loot panel and character sheet sources each get one button. The storage
        // and NPC buttons also need their panel to still be open; the loot panel and character
        // sheet buttons always show.
        if (clickSource == ClickSource.StorageChest)
        {
            if (StorageChestManager.instance.IsPanelOpen())
            {
                buttonGetFromStorage.SetActive(true);
                containsSomething = true;
            }
        }

        if (clickSource == ClickSource.NpcInventory)
        {
            if (GameManager.instance.isNpcPanelOpen)
            {
                buttonBuyFromNpc.SetActive(true);
                containsSomething = true;
            }
        }

        if (clickSource == ClickSource.LootSelectPanel)
        {
            buttonPickUpFromLoot.SetActive(true);
            containsSomething = true;
        }

        if (clickSource == ClickSource.CharacterSheet)
        {
            buttonUnequip.SetActive(true);
            containsSomething = true;
        }

        if (containsSomething)
        {
            buttonsContainerGo.SetActive(true);
        }
        else
        {
            buttonsContainerGo.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the item type and gear slot to a character sheet slot. It returns false only when both
    /// the left and the right character have nothing in that slot, and true otherwise.
    /// </summary>
    private bool IsItemTypeEquippedOnAnyCharacter(Item.ItemType _itemType, int _gearSlot)
    {
        CharacterSheetManager.SlotId slotIdFromItemType = GuiManager.instance.GetCharacterSheetSlotId(_itemType, _gearSlot);

        Item characterOneItem = GameManager.instance.characterSheetManager.GetItemAtSlot(slotIdFromItemType, CharacterSheetManager.PlayerPosition.LEFT);
        Item characterTwoItem = GameManager.instance.characterSheetManager.GetItemAtSlot(slotIdFromItemType, CharacterSheetManager.PlayerPosition.RIGHT);

        if(characterOneItem == null && characterTwoItem == null)
        {
            return false;
        }

        return true;
    }



    public void PutIntoStorage()
    {
        // Offers the inventory's whole count of this item id to storage. The inventory slot is
        // removed and the popup closes only when storage accepts, so a refused add leaves the
        // popup open.
        if(StorageChestManager.instance.AddItem(item, GameManager.instance.inventoryManager.inventory.GetItemCount(item.id), -1))
        {
            GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, -1);
            GameManager.instance.inventoryManager.UpdateInventory();
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.HideItemInfo();
        }
    }

    public void GetFromStorage()
    {
        // Reverse of PutIntoStorage: the storage count of this id is added to the inventory first,
        // and the storage slot is cleared only on success.
        if(GameManager.instance.inventoryManager.AddItem(item, false, StorageChestManager.instance.storage.GetItemCount(item.id), -1, false))
        {
            StorageChestManager.instance.RemoveItemAtSlot(slotId);
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.HideItemInfo();
        }
    }

    public void Unequip()
    {
        // One copy is added to the inventory before it is removed from the character, so if the
        // inventory refuses, the item stays equipped. The popup closes either way.
        if (GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, false))
        {
            GameManager.instance.characterSheetManager.RemoveItemAtSlot((CharacterSheetManager.SlotId) slotId, playerPosition);
            GameManager.instance.characterSheetManager.UpdateSheet();
            AudioManager.instance.UiItemPositionChange();
        }
        GuiManager.instance.HideItemInfo();
    }

    public void SellToNpc()
    {
        GameManager.instance.npcInventoryManager.SellItemToNpc(item, slotId);
        GameManager.instance.inventoryManager.UpdateInventory();
        GuiManager.instance.HideItemInfo();
    }

    public void BuyFromNpc()
    {
        GameManager.instance.inventoryManager.BuyFromNpc(item, slotId, -1);
        GuiManager.instance.HideItemInfo();
    }

    public void PutIntoForge()
    {
        MagicForgeManager.instance.AddItem(item, slotId);
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.HideItemInfo();
    }


    /// <summary>
    /// Each special-ability branch ends with return, so one use triggers only one effect. An item
    /// with none of these abilities does nothing and the popup stays open.
    /// </summary>
    public void UseItem()
    {
        //lucky chest
        if (item.specialAbility == Item.SpecialAbility.LUCKY_CHEST)
        {
            // The new item is generated before the space check; with no empty slot it is not added
            // and the chest stays in the inventory.
            Item generatedItemFromLuckyChest = GameManager.instance.inventoryManager.GenerateItemForLuckyChest(item.id);

            if(GameManager.instance.inventoryManager.GetEmptySpaceCount() <= 0)
            {
                GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
            else
            {
                if (GameManager.instance.inventoryManager.AddItem(generatedItemFromLuckyChest, false, 1, -1, true))
                {
                    // One chest of this id is removed only after the generated item has been
                    // accepted.
                    GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
                    GameManager.instance.inventoryManager.UpdateInventory();

                    GameManager.instance.audioManager.UiItemPositionChange();
                    AudioManager.instance.UiItemPositionChange();
                }
            }

            GuiManager.instance.HideItemInfo();

            return;
        }

        if(item.specialAbility == Item.SpecialAbility.LOCKED_GEAR_CHEST)
        {
            // The required key item id depends on the chest: the default id, or the second id for
            // EPIC rarity. At least one such key must be in the inventory.
            int keyId = 50040;

            if(item.rarity == Item.Rarity.EPIC)
            {
                keyId = 50041;
            }

            if(GameManager.instance.inventoryManager.inventory.GetItemCount(keyId) > 0)
            {
                Item generatedItemFromLockedGearChest = GameManager.instance.inventoryManager.GenerateItemFromLockedGearChest(item);

                if (GameManager.instance.inventoryManager.AddItem(generatedItemFromLockedGearChest, true, 1, -1, true))
                {
                    // On success one key is consumed by id and one chest is removed from its own
                    // slot.
                    GameManager.instance.inventoryManager.RemoveItemById(keyId, 1);
                    GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, 1);
                    GameManager.instance.inventoryManager.UpdateInventory();
                    AudioManager.instance.UiItemPositionChange();
                }
            }
            else
            {
                GameManager.instance.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."));
                GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."));
            }

            GuiManager.instance.HideItemInfo();
            return;
        }

        if (item.specialAbility == Item.SpecialAbility.MAP)
        {
            // The same string value both unlocks the map and selects which map ShowGameMap opens.
            GameManager.instance.MapFound(item.specialAbilityStringValue);

            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();

            GameManager.instance.audioManager.SkillPickedUp();

            GuiManager.instance.HideItemInfo();

            GameManager.instance.ShowGameMap(item.specialAbilityStringValue);

            GuiManager.instance.MinimapShowSmall();

            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You found a new map scroll."));

            return;
        }

        if (item.specialAbility == Item.SpecialAbility.FORGE_RECIPE)
        {
            // specialAbilityValue is cast to int and used as the recipe id for unlocking, for
            // selecting the recipe in the recipes panel and for its name in the message.
            MagicForgeManager.instance.RecipeFound((int) item.specialAbilityValue);

            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();

            GameManager.instance.audioManager.SkillPickedUp();

            GuiManager.instance.HideItemInfo();

            MagicForgeManager.instance.OpenRecipesPanel();
            MagicForgeManager.instance.RecipesPanelSelectRecipe(MagicForgeManager.instance.GetRecipeById((int)item.specialAbilityValue));

            GameManager.instance.ShowOverlayInfoWithBg(string.Format(LocalizationManager.GetTranslation("Dynamic/You found the x recipe!"), MagicForgeManager.instance.GetRecipeById((int)item.specialAbilityValue).recipeName));

            return;
        }

        if (item.specialAbility == Item.SpecialAbility.NOTE)
        {
            // The note is recorded by its id, then the quest panel opens on the notes tab.
            GameManager.instance.NoteFound((int)item.specialAbilityValue);

            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();

            GameManager.instance.audioManager.SkillPickedUp();

            GuiManager.instance.HideItemInfo();

            GameManager.instance.OpenQuestPanel("notes");

            GameManager.instance.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/You found a new note."));

            return;
        }

        if (item.specialAbility == Item.SpecialAbility.RESET_DAILY_DUNGEON_TIMER)
        {
            GameManager.instance.inventoryManager.RemoveItemById(item.id, 1);
            GameManager.instance.inventoryManager.UpdateInventory();

            GameManager.instance.audioManager.DrinkingPotion("left");

            // The item is consumed first, then both the daily dungeon timers and the procedural
            // challenge timers are reset.
            GameManager.instance.dailyDungeonManager.ResetTimers();

            ProceduralChallengeManager.instance.ResetTimers();

            GuiManager.instance.HideItemInfo();

            return;
        }
    }

    public void PickUpFromLootPanel()
    {
        // On success GuiManager is told which item left the loot panel; if the inventory refuses,
        // the popup stays open.
        if (GameManager.instance.inventoryManager.AddItem(item, false, 1, -1, true))
        {
            AudioManager.instance.UiItemPositionChange();
            GuiManager.instance.ItemPickedUpFromLootPanel(item);
            GuiManager.instance.HideItemInfo();
        }
    }

    /// <summary>
    /// Each click alternates between gear slot 1 and 2, so two-slot types such as rings can be
    /// compared in turn. Equip uses the slot shown last.
    /// </summary>
    public void Compare()
    {
        GuiManager.instance.ShowComparePopups(item, compareOnGearNumber);
        comparedGearNumber = compareOnGearNumber;
        // Toggles 1 to 2 and 2 to 1. For example, three clicks show slots 1, 2 and 1 and leave
        // Equip targeting slot 1.
        if (compareOnGearNumber == 1)
        {
            compareOnGearNumber = 2;
        }
        else
        {
            compareOnGearNumber = 1;
        }
        AudioManager.instance.DecorativeElelmentClick();
    }

    public void EquipLeft()
    {
        Equip(CharacterSheetManager.PlayerPosition.LEFT);
        GuiManager.instance.HideItemInfo();
    }

    public void EquipRight()
    {
        Equip(CharacterSheetManager.PlayerPosition.RIGHT);
        GuiManager.instance.HideItemInfo();
    }


    /// <summary>
    /// Checks the level requirement, then places the item into the given character's gear slot
    /// chosen by the last Compare, swapping it with whatever is already there.
    /// </summary>
    private void Equip(CharacterSheetManager.PlayerPosition playerPosition)
    {
        //check if the item's level requirement (if any) is met by the player
        if(playerPosition == CharacterSheetManager.PlayerPosition.LEFT)
        {
            //left player
            if(item.level > GameManager.instance.leftPlayerManager.stat.level)
            {
                // An item level above the character's level blocks equipping, for example a level
                // 12 item on a level 10 character; the method returns before anything is moved,
                // and the popup stays open.
                GameManager.instance.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
                return;
            }
        }
        else
        {
            //right player
            if (item.level > GameManager.instance.rightPlayerManager.stat.level)
            {
                GameManager.instance.ShowOverlayInfoText("Your level is not high enough to equip this item!", 2.5f);
                return;
            }
        }

        GameManager.instance.audioManager.UiItemPositionChange();
        // The target slot is the one compared last: slot 1 before any compare.
        CharacterSheetManager.SlotId slotIdFromItemType = GuiManager.instance.GetCharacterSheetSlotId(item.itemType, comparedGearNumber);

        Item equippedItemOnSlot = GameManager.instance.characterSheetManager.GetItemAtSlot(slotIdFromItemType, playerPosition);

        // Empty slot: the item moves from its inventory slot onto the character.
        if(equippedItemOnSlot == null)
        {
            GameManager.instance.characterSheetManager.AddItemAtSlot(slotIdFromItemType, item, playerPosition);
            GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, -1);
            GameManager.instance.inventoryManager.UpdateInventory();
        }
        else
        {
            // Occupied slot: the inventory slot is freed first and the previously equipped item is
            // put back at that same slot index, so the swap needs no other free inventory space.
            GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId, -1);
            GameManager.instance.inventoryManager.AddItem(equippedItemOnSlot, false, 1, slotId, false);
            GameManager.instance.characterSheetManager.RemoveItemAtSlot(slotIdFromItemType, playerPosition);
            GameManager.instance.characterSheetManager.AddItemAtSlot(slotIdFromItemType, item, playerPosition);
        }

        // Stats and sheet are refreshed after both paths so the character panel shows the new
        // gear.
        GameManager.instance.characterSheetManager.UpdateStatsText();
        GameManager.instance.characterSheetManager.UpdateSheet();

        GuiManager.instance.HideItemInfo();
    }





    public void DestoyItemFromInventory()
    {

    }




    public void UseItemFromInventory()
    {

    }









    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {



    }

    /// <summary>
    /// Any click on the popup itself closes it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        GuiManager.instance.HideItemInfo();
    }
}
