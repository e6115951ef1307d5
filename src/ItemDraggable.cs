/*
 * Lets an item icon in a UI slot be clicked and dragged. A single click opens an item info popup
 * beside the slot. A double click moves the item's full stack between the inventory and the
 * storage chest, or hands an inventory item to an open magic forge. Dragging uses one drag element
 * shared through the inventory manager: OnBeginDrag fills it with the item, the source slot and a
 * source label, OnDrag moves it with the pointer, and OnEndDrag may raycast into the world, let
 * the hit object accept the item, then clear the element and refresh the item panels. Awake must
 * find the game manager before Start takes the shared drag element from it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemDraggable : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    /// <summary>
    /// Seconds, measured in unscaled time, allowed between the first and second click for them to
    /// count as a double click.
    /// </summary>
    private float doubleClickMaxDelay = 0.4f;

    //DragAndDrop
    private GameObject inventoryDragElementObject;
    /// <summary>
    /// Shared by every draggable icon; a non-null item on it marks a drag already in progress, and
    /// OnEndDrag sets it back to null.
    /// </summary>
    private InventoryDragElement inventoryDragElement;
    private Image inventoryDragElementImage;

    private Image rarityImage;

    //States
    private Image inventoryImage;
    /// <summary>
    /// Set from outside through SetItem; the click and drag handlers use it without a null check,
    /// so it must be assigned before the icon receives pointer events.
    /// </summary>
    private Item item;
    private InventoryManager inventoryManager;
    private CharacterSheetManager characterSheetManager;
    private GameManager gameManager;

    /// <summary>
    /// Clicks counted since the last double click or timeout; with firstClickTime it forms the
    /// double click detector in OnPointerClick.
    /// </summary>
    private float clickCount;
    private float firstClickTime;

    public void Awake()
    {
        // Looks the object up by name, so this needs an object named "GameManager" in the scene;
        // Start depends on this reference and runs after Awake.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    
    //Get and set data
    void Start()
    {
        inventoryManager = gameManager.inventoryManager;
        characterSheetManager = gameManager.characterSheetManager;

        inventoryDragElementObject = inventoryManager.inventoryDragElementObject;
        inventoryDragElement = inventoryManager.inventoryDragElement;
        inventoryDragElementImage = inventoryDragElementObject.GetComponent<Image>();

        // The shared drag image starts hidden and only appears once OnBeginDrag enables it.
        inventoryDragElementImage.enabled = false;
        inventoryImage = transform.GetComponent<Image>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        bool isDoubleClick = false;
        // Example: a first click at 10.0 stores 10.0; a second click at 10.3 gives 0.3, under 0.4,
        // so the counter resets and a double click is flagged; a second click at 10.5 gives 0.5
        // instead and becomes a new first click at 10.5.
        clickCount++;
        if (clickCount == 1)
        {
            firstClickTime = Time.unscaledTime;
        }
        else if (clickCount >= 2)
        {
            // Unscaled time keeps the timing working when the game's time scale is changed,
            // including a scale of zero.
            if (Time.unscaledTime - firstClickTime < doubleClickMaxDelay)
            {
                clickCount = 0;
                firstClickTime = 0;
                isDoubleClick = true;
            }
            else
            {
                clickCount = 1;
                firstClickTime = Time.unscaledTime;
            }
        }

        // Popup width converted to screen pixels by multiplying its RectTransform width by the
        // canvas scale factor, so it can be added to the slot's screen position.
        float itemInfoWith = GuiManager.instance.itemInfoPopupInventory.GetComponent<RectTransform>().sizeDelta.x * GuiManager.instance.mainCanvas.scaleFactor;
        float popupOffset = 0;

        Vector2 inventorySlotPosition = transform.parent.GetComponent<RectTransform>().position;
        float inventorySlotWidth = transform.parent.GetComponent<RectTransform>().sizeDelta.x * GuiManager.instance.mainCanvas.scaleFactor;

        // inventory slot on right side of the screen
        if (inventorySlotPosition.x > (Screen.width * 0.6f))
        {
            // Slot lies beyond 60% of the screen width, so the popup is shifted left by its own
            // width; with a 1920 pixel screen, a slot at x 1300 is past 1152 and the popup opens
            // to its left.
            popupOffset = -itemInfoWith;
        }
        else
        {
            // Otherwise the popup is shifted right by the slot's scaled width so it opens beside
            // the slot.
            popupOffset = inventorySlotWidth;
        }


        Vector2 position = new Vector2(inventorySlotPosition.x + popupOffset, inventorySlotPosition.y);

        // Defaults used when the parent carries none of the known dropzone components: inventory
        // source, slot 0 and the left player position.
        ItemInfoPopupUi.ClickSource source = ItemInfoPopupUi.ClickSource.Inventory;
        int slotId = 0;
        CharacterSheetManager.PlayerPosition playerPosition = CharacterSheetManager.PlayerPosition.LEFT;

        // The parent's dropzone component decides where the click came from; the first match wins,
        // and only the inventory case clears the slot's new-item marker.
        if (transform.gameObject.transform.parent.GetComponent<InventoryDropzone>())
        {
            source = ItemInfoPopupUi.ClickSource.Inventory;
            slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;
            GameManager.instance.inventoryManager.ClearNewItemAtSlot(slotId);
        }
        else if (transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>())
        {
            source = ItemInfoPopupUi.ClickSource.StorageChest;
            slotId = transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>().slotId;

        } 
        else if (transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>())
        {
            source = ItemInfoPopupUi.ClickSource.CharacterSheet;
            // Character sheet slot ids are an enum, cast to int so they fit the shared slotId
            // parameter.
            slotId = (int)transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().slotId;
            playerPosition = transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().playerPosition;
        } 
        else if (transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>())
        {
            source = ItemInfoPopupUi.ClickSource.NpcInventory;
            slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>().slotId;
        } 

        if (isDoubleClick)
        {
            if (source == ItemInfoPopupUi.ClickSource.Inventory)
            {
                // Double click in the inventory with the chest open: the whole count of this item
                // id is offered to the chest, and the inventory slot is emptied only if the chest
                // accepts it.
                if (StorageChestManager.instance.IsPanelOpen())
                {
                    bool success = StorageChestManager.instance.AddItem(item, GameManager.instance.inventoryManager.inventory.GetItemCount(item.id)); ;

                    if (success)
                    {
                        GameManager.instance.inventoryManager.RemoveItemAtSlot(slotId);
                        GameManager.instance.inventoryManager.UpdateInventory();
                        AudioManager.instance.UiItemPositionChange();
                        GuiManager.instance.HideItemInfo();
                    }
                }

                // The forge receives the item together with its inventory slot id rather than a
                // count, and no inventory removal happens in this branch.
                if (MagicForgeManager.instance.isMagicForgeOpen)
                {
                    MagicForgeManager.instance.AddItem(item, slotId);

                    AudioManager.instance.UiItemPositionChange();
                    GuiManager.instance.HideItemInfo();
                }
            }


            if (source == ItemInfoPopupUi.ClickSource.StorageChest)
            {
                // Reverse direction: the chest's full count of this id is added to the inventory
                // without a chat message, and the chest slot is cleared only on success.
                bool success = GameManager.instance.inventoryManager.AddItem(item, chatMessage: false, StorageChestManager.instance.storage.GetItemCount(item.id));

                if (success)
                { 
                    StorageChestManager.instance.RemoveItemAtSlot(slotId);

                    AudioManager.instance.UiItemPositionChange();
                    GuiManager.instance.HideItemInfo();
                }
            }



        }
        else
        {
            // A single click on an NPC inventory item shows no popup; a double click from there
            // matches neither branch above and does nothing.
            if (source == ItemInfoPopupUi.ClickSource.NpcInventory) return;

            GuiManager.instance.ShowItemInfo(item, position, source, slotId, playerPosition);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
       
    }

    /// <summary>
    /// Stores the item that the click and drag handlers act on; the dragged sprite is read
    /// separately from this object's own Image.
    /// </summary>
    public void SetItem(Item item)
    {
        this.item = item;
    }
    
    //Drag and Drop
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Runs before the early returns, so an open item info popup closes even when the drag is
        // refused.
        GuiManager.instance.HideItemInfo();

        // A non-null item on the shared element means another drag is active; a drag is also
        // refused while the magic forge is open.
        if (inventoryDragElement.item != null) return;
        if (MagicForgeManager.instance.isMagicForgeOpen) return;

        gameManager.HideTooltip();

        // Matching character sheet slots are highlighted only when no NPC, forge or chest panel is
        // open; each listed item type lights its own slot kind, and any other type highlights
        // nothing.
        if (!gameManager.isNpcPanelOpen && !MagicForgeManager.instance.isMagicForgeOpen && !StorageChestManager.instance.IsPanelOpen())
        {
            if (item.itemType == Item.ItemType.SHIELD)
                characterSheetManager.HighlightShieldSlots();

            if (item.itemType == Item.ItemType.WEAPON)
            {
                characterSheetManager.HighlightWeaponSlots();
            }

            if ((item.itemType == Item.ItemType.HAT))
            {
                characterSheetManager.HighlightHatSlots();
            }

            if ((item.itemType == Item.ItemType.ARMOR))
            {
                characterSheetManager.HighlightArmorSlots();
            }

            if ((item.itemType == Item.ItemType.BOOTS))
            {
                characterSheetManager.HighlightBootsSlots();
            }

            if ((item.itemType == Item.ItemType.RING))
            {
                characterSheetManager.HighlightRingSlots();
            }

            if ((item.itemType == Item.ItemType.NECKLACE))
            {
                characterSheetManager.HighlightNecklaceSlots();
            }

            if ((item.itemType == Item.ItemType.CONSUMABLE))
            {
                characterSheetManager.HighlightConsumableSlots();
            }

            if ((item.itemType == Item.ItemType.CLOAK))
            {
                characterSheetManager.HighlightCloakSlots();
            }
            if ((item.itemType == Item.ItemType.BELT))
            {
                characterSheetManager.HighlightBeltSlots();
            }
            if ((item.itemType == Item.ItemType.GLOVES))
            {
                characterSheetManager.HighlightGlovesSlots();
            }
            if ((item.itemType == Item.ItemType.BRACERS))
            {
                characterSheetManager.HighlightBracersSlots();
            }
        }
       

        //Hide original icon
        gameObject.GetComponent<Image>().enabled = false;
        
        //Set slot to sharedData
        if (!gameManager.isNpcPanelOpen)
        {
            // Records where the drag started so OnEndDrag knows what to remove; OnEndDrag compares
            // these labels as exact strings, such as "inventory" and "characterSheet".
            if (transform.gameObject.transform.parent.GetComponent<InventoryDropzone>())
            {
                int inventorySlotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;
                inventoryDragElement.slotId = inventorySlotId;
                inventoryDragElement.draggedFrom = "inventory";
            }
            else if (transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>())
            {
                int inventorySlotId = transform.gameObject.transform.parent.GetComponent<StorageChestDropzone>().slotId;
                inventoryDragElement.slotId = inventorySlotId;
                inventoryDragElement.draggedFrom = "storageChest";
            }     
            else
            {
                // A parent that is neither an inventory nor a chest dropzone is taken to be a
                // character sheet slot, whose enum slot id and player position are stored instead
                // of slotId.
                CharacterSheetManager.SlotId characterSheetSlotId = transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().slotId;
                inventoryDragElement.characterSheetSlotId = characterSheetSlotId;
                inventoryDragElement.draggedFrom = "characterSheet";
                inventoryDragElement.playerPosition = transform.gameObject.transform.parent.GetComponent<CharacterSheetDropzone>().playerPosition;
            }
        }
        else
        {
            int slotId;
            // While the NPC panel is open, the name of the slot's grandparent tells the player's
            // inventory grid apart from the NPC's; it must be exactly "InventorySlots".
            if (transform.gameObject.transform.parent.parent.name == "InventorySlots")
            {
                 slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzone>().slotId;
                 inventoryDragElement.draggedFrom = "npcPanelInventory";
            }
            else
            {
                 slotId = transform.gameObject.transform.parent.GetComponent<InventoryDropzoneNpc>().slotId;
                 inventoryDragElement.draggedFrom = "npcPanelNpc";
            }
            inventoryDragElement.slotId = slotId;
        }

        //Show new DragElement
        inventoryDragElementObject.SetActive(true);
        inventoryDragElementImage.enabled = true;
        // The drag image starts at the pointer's screen position; OnDrag keeps it there on each
        // drag event.
        inventoryDragElementObject.transform.position = eventData.position;

        //Set image and Items and make it empty again
        inventoryDragElementImage.sprite = inventoryImage.sprite;
        // The drag image stops blocking raycasts while it follows the pointer, so the dropzone
        // beneath it receives the drop; OnEndDrag turns blocking back on.
        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // Setting the item marks a drag as in progress for the check at the top of this method.
        inventoryDragElement.item = item;


        // The dragged copy is drawn at 110% of its normal size.
        inventoryDragElementObject.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        inventoryDragElementObject.transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        //Raycast to world for gameobject to drop item
        if(inventoryDragElement.isDraggedToWorld && UnityEngine.Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition).origin, Camera.main.ScreenPointToRay(Input.mousePosition).direction, out RaycastHit hit, 50))
        {
            // The ray only runs when the shared element was flagged as dragged to the world, and
            // it stops at 50 units. Each candidate component is fetched before the branches, the
            // first matching branch wins, and the door tag and Chest checks come before the
            // fetched components.
            DecorationDroppable decorationDroppable = hit.transform.GetComponent<DecorationDroppable>();
            SkullGemLock skullGemLock = hit.transform.GetComponent<SkullGemLock>();
            PrayingAltar prayingAltar = hit.transform.GetComponent<PrayingAltar>();
            SummoningStatue summoningStatue = hit.transform.GetComponent<SummoningStatue>();

            //Door
            if (hit.transform.tag == "door")
            {
                Door usedDoor = hit.transform.GetComponent<Door>();
                // The door decides whether the item works as its key; only a drag from the
                // inventory removes one unit from the source slot, and other sources keep the
                // item.
                bool isKeyUsed = usedDoor.UseKey(inventoryDragElement.item);

                if (isKeyUsed)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    } 
                }
            }
            //Chest
            else if (hit.transform.GetComponent<Chest>() != null)
            {
                Chest usedChest = hit.transform.GetComponent<Chest>();

                bool isKeyUsed = usedChest.UseKey(inventoryDragElement.item);

                if (isKeyUsed)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        // Unlike the door branch, the chest removes one unit by item id rather
                        // than from the dragged slot.
                        inventoryManager.RemoveItemById(inventoryDragElement.item.id, 1);
                    } 
                }
            }
            //Decoration
            else if (decorationDroppable != null)
            {
                // The decoration decides whether it accepts the item; only an inventory drag then
                // gives up one unit from the dragged slot.
                bool isDecorationDropAccepted = decorationDroppable.Drop(inventoryDragElement.item);

                if (isDecorationDropAccepted)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }
            
            }
            //Praying Altar
            else if (prayingAltar != null)
            {
                bool isOffering = prayingAltar.Drop(inventoryDragElement.item);

                if (isOffering)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }

                    if (inventoryDragElement.draggedFrom == "characterSheet")
                    {
                        // The altar is the one target that also takes an item from the character
                        // sheet, using the slot and player position stored in OnBeginDrag.
                        characterSheetManager.RemoveItemAtSlot(inventoryDragElement.characterSheetSlotId, inventoryDragElement.playerPosition);
                    }
                }

            } 
            //Summoning Statue
            else if (summoningStatue != null)
            {
                bool isOffering = summoningStatue.Drop(inventoryDragElement.item);

                if (isOffering)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }

            } 
            //SkullGemLock
            else if (skullGemLock != null)
            {
                bool isOffering = skullGemLock.Drop(inventoryDragElement.item);

                if (isOffering)
                {
                    if (inventoryDragElement.draggedFrom == "inventory")
                    {
                        inventoryManager.RemoveItemAtSlot(inventoryDragElement.slotId, 1);
                    }
                }

            }
            else
            {
                // A hit object that matches no known target gets a localised message in chat and
                // as floating text for 1.5 seconds; a ray that hits nothing reports nothing.
                gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Nothing happened."));
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Nothing happened."), 1.5f);
            }
        }
        // Cleanup runs whether or not anything was hit: the world flag is reset, slot highlights
        // are removed and every item panel redraws.
        inventoryDragElement.isDraggedToWorld = false;
        characterSheetManager.HighlightNone();
        inventoryManager.UpdateInventory();
        StorageChestManager.instance.UpdateSlots();
        characterSheetManager.UpdateSheet();
        gameManager.npcInventoryManager.UpdateInventory();

        // Restoring raycast blocking, hiding the element and clearing its item release the shared
        // drag element, so the next OnBeginDrag can start a drag.
        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        inventoryDragElementObject.SetActive(false);
        inventoryDragElement.item = null;

        GuiManager.instance.UpdateInventoryCurrencyText();
    }
}
