/*
 * A clickable scene chest that gives its contents and plays an opening animation when the player
 * is within range and no key is needed, or when the matching key item is used. Opening goes
 * through Open, which either adds a fixed gem amount or builds an item list and a gold sum. That
 * loot comes from random level-based drops or from configured ids or items, and is handed to the
 * inventory. The chest counts as opened only when gems were added, there was nothing to give, or
 * the inventory accepted the loot, so a refused hand-off leaves it openable again. openType
 * selects Animator-driven or tween-driven lid motion, both for a live opening and for snapping to
 * the open pose.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class Chest : MonoBehaviour
{
    public enum OpenType
    {
        WOOD_ROTATE_TOP,
        BIG_GOLDEN_ROTATE_TOP,
        STONE_SLIDE,
        COFFIN_SLIDE
    }

    private Animator animator;
    public AudioClip openSound;

    /// <summary>
    /// When true, loot is generated from the drop level; when false, itemIds, then items, and
    /// goldAmount are used.
    /// </summary>
    public bool isRandom = true;

    /// <summary>
    /// Zero means no key is needed; any other value must equal the id of the item passed to UseKey,
    /// and clicking alone only reports the lock.
    /// </summary>
    public int keyId;

    protected ItemManager itemManager;

    /// <summary>
    /// Zero makes drops follow the left player's current level through GetDropLevel.
    /// </summary>
    public int dropLevel;
    public bool forceDrop;
    /// <summary>
    /// Non-zero makes this a gem chest: Open then ignores every item and gold setting.
    /// </summary>
    public int gemAmount;
    public int goldAmount;
    /// <summary>
    /// Non-zero replaces the randomly generated gold, but only in random mode.
    /// </summary>
    public int forcedGoldAmount;
    
    public List<int> itemIds = new List<int>();
    public List<Item> items = new List<Item>();

    public bool isOpened;

    public bool forceDropRarity;
    public Item.Rarity forcedDropRarity;
    public OpenType openType;

    /// <summary>
    /// Loot built by the last Open call; null means there is nothing to give and the chest opens
    /// empty.
    /// </summary>
    private List<Item> generatedItems;
    private int generatedGoldAmount;

    private GameManager gameManager;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read in Start rather than Awake, so it is taken after all Awake calls in the scene have
        // run.
        itemManager = gameManager.itemManager;
    }

    private int GetDropLevel()
    {
        if (dropLevel == 0)
        {
            return gameManager.leftPlayerManager.stat.level;
        }

        return dropLevel;
    }
    
    public void StartOpenAnimation()
    {
        if (openType == OpenType.WOOD_ROTATE_TOP)
        {
            animator.SetBool("Open", true);
        }
        else if (openType == OpenType.BIG_GOLDEN_ROTATE_TOP)
        {
            // The golden chest tweens its child named ChestTop to -160 degrees on X over one
            // second instead of using the animator.
            transform.Find("ChestTop").transform.DOLocalRotate(new Vector3(-160f, 0, 0), 1f);
        } else if (openType == OpenType.STONE_SLIDE)
        {
            animator.SetBool("Open", true);
        }
        else if (openType == OpenType.COFFIN_SLIDE)
        {
            animator.SetBool("Open", true);
        }
    }

    /// <summary>
    /// Puts the lid straight into its final open pose without animating. Normalized time 1.0 jumps
    /// to the end of the open state, and the golden lid gets the same -160 degree angle its tween
    /// ends on.
    /// </summary>
    public void SetOpenedAnimationState()
    {
        if (openType == OpenType.WOOD_ROTATE_TOP)
        {
            animator.Play("open", -1, 1.0f);
        }
        else if (openType == OpenType.BIG_GOLDEN_ROTATE_TOP)
        {
            transform.Find("ChestTop").transform.localEulerAngles = new Vector3(-160.0f, 0, 0);
        } else if (openType == OpenType.STONE_SLIDE)
        {
            animator.Play("open", -1, 1.0f);
        }
        else if (openType == OpenType.COFFIN_SLIDE)
        {
            animator.Play("open", -1, 1.0f);
        }
    }

    private bool IsDropSomething()
    {
        return true;
    }
    
    /// <summary>
    /// Returns true only when the key fits and Open actually marked the chest opened; a wrong key
    /// or a keyless chest returns false after a message.
    /// </summary>
    public bool UseKey(Item item)
    {
        if (keyId != 0)
        {
            if (item.id == keyId)
            {
                gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/x key used"),
                    item.name));
                Open();
                // Open can leave isOpened false when the inventory refuses the loot, so the result
                // is read back rather than assumed.
                return isOpened;
            }
            else
            {
                AudioManager.instance.PlayLockedChestSound();
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."));
                FloatingTextManager.instance.ShowText(
                    LocalizationManager.GetTranslation("Dynamic/This key does not fit in the lock."), 1.5f);
                return false;
            }
        }
        else
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/This chest does not require a key."));
            FloatingTextManager.instance.ShowText(
                LocalizationManager.GetTranslation("Dynamic/This chest does not require a key."), 1.5f);
        }

        return false;
    }

    private void Open()
    {
        // A gem chest opens without any inventory check, because the gems go straight to the game
        // manager.
        if (gemAmount != 0)
        {
            StartOpenAnimation();
            gameManager.audioManager.ChestOpen(openSound);
            gameManager.audioManager.GemFound();
            
            isOpened = true;

            gameManager.AddGems(gemAmount);
            
            IAPManager.instance.ShowGemTutorialPanel(gemAmount);
        }
        else
        {
            if (isRandom)
            {
                if (IsDropSomething())
                {
                    if (forceDropRarity)
                    {
                        // A forced rarity bypasses the random rarity roll.
                        generatedItems =
                            itemManager.GenerateRandomDropsForLevel(GetDropLevel(), forcedDropRarity);
                    }
                    else
                    {
                        generatedItems = itemManager.GenerateRandomDropsForLevel(GetDropLevel(),
                            GenerateRandomRarityWithModifiers());
                    }

                    if (forcedGoldAmount != 0)
                    {
                        generatedGoldAmount = forcedGoldAmount;
                    }
                    else
                    {
                        generatedGoldAmount = itemManager.GenerateRandomGoldForLevel(GetDropLevel());
                    }
                }
            }
            else // use item list
            {
                // itemIds takes precedence over items; if both are empty, generatedItems is not
                // set here and the chest reads as empty.
                if (itemIds.Count > 0) // get item from global item list
                {
                    generatedItems = itemManager.GetItemsByIds(itemIds);
                } else if (items.Count > 0) // use local item list
                {
                    generatedItems = items;
                }

                generatedGoldAmount = goldAmount;
            }
            
            if (generatedItems == null)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Empty..."));
                isOpened = true;

                gameManager.audioManager.ChestOpen(openSound);
                StartOpenAnimation();
            }
            else
            {
                // AddItems decides whether the loot fits. On false, isOpened stays false and no
                // animation plays, so the player can click again, which regenerates random loot.
                if (gameManager.inventoryManager.AddItems(generatedItems, generatedGoldAmount))
                {
                    isOpened = true;

                    gameManager.audioManager.ChestOpen(openSound);
                    StartOpenAnimation();
                }
            }
        }
    }

    private Item.Rarity GenerateRandomRarityWithModifiers()
    {
        var rarity = Item.Rarity.COMMON;
        // Integer Range excludes its upper bound, so this yields 0 to 200, which is 201 outcomes.
        // 200 gives legendary (1 in 201), 197-199 epic, 191-196 rare, 181-190 uncommon, 41-180
        // common (140 outcomes) and 0-40 poor (41 outcomes).
        var randomRarityNumber = Random.Range(0, 201);
        if (randomRarityNumber > 199)
        {
            rarity = Item.Rarity.LEGENDARY;
        } else if (randomRarityNumber > 196)
        {
            rarity = Item.Rarity.EPIC;
        } else if (randomRarityNumber > 190)
        {
            rarity = Item.Rarity.RARE;
        } else if (randomRarityNumber > 180)
        {
            rarity = Item.Rarity.UNCOMMON;
        } else if (randomRarityNumber > 40)
        {
            rarity = Item.Rarity.COMMON;
        }
        else
        {
            rarity = Item.Rarity.POOR;
        }

        return rarity;
    }
    
    /// <summary>
    /// Checks run in a fixed order: clicks over UI are ignored, an opened chest only says so,
    /// clicks from more than 5 units away are silently dropped, and a keyed chest only plays the
    /// locked sound. Keyed chests therefore open only through UseKey.
    /// </summary>
    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }
        
        if (isOpened)
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Already opened."));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Already opened."), 1.5f);
            return;
        }

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5f)
        {
            return;
        }

        if (keyId != 0 && !isOpened)
        {
            AudioManager.instance.PlayLockedChestSound();
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."));
            FloatingTextManager.instance.ShowText(
                LocalizationManager.GetTranslation("Dynamic/You need a key to open this chest."), 1.5f);
        }
        else
        {
            Open();
        }
    }
}
