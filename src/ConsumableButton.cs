/*
 * A HUD button bound to one character's consumable slot; playerPosition "left" selects the left
 * character and any other value selects the right. SetItem caches the slot's item and shows or
 * hides its sprite, and Start hides the image before calling it. Use applies the cached item's
 * special ability to that character or to both, then clears the cached item, the image and the
 * slot, and refreshes the character sheet. Abilities that cannot apply, such as resurrecting with
 * nobody dead or stacking an active buff, return before that cleanup, so the item stays equipped.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ConsumableButton : MonoBehaviour
{
    protected GameManager gameManager;

    public string playerPosition;

    /// <summary>
    /// Use acts on this cached item, not on the slot, so SetItem must run after the slot changes
    /// for Use to see the new item.
    /// </summary>
    private Item item;

    private Image consumableImageComponent;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Needs a child named SkillImage with an Image component; the icon is drawn there.
        consumableImageComponent = transform.Find("SkillImage").GetComponent<Image>();
    }

    public void SetItem()
    {
        Item consumeItem;

        if (playerPosition == "left")
        {
            consumeItem = gameManager.characterSheetManager.GetItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE,
                CharacterSheetManager.PlayerPosition.LEFT);
        }
        else
        {
            consumeItem = gameManager.characterSheetManager.GetItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE,
                CharacterSheetManager.PlayerPosition.RIGHT);
        }

        item = consumeItem;

        if (consumeItem != null)
        {
            consumableImageComponent.enabled = true;
            // The sprite is looked up in the shared items atlas by the item's image key.
            consumableImageComponent.sprite = GameManager.instance.itemsAtlas.GetSprite(consumeItem.image);
        }
        else
        {
            consumableImageComponent.enabled = false;
        }
    }

    private void Start()
    {
        consumableImageComponent.enabled = false;
        
        SetItem();
    }

    /// <summary>
    /// Returns without effect when the game is over, the slot was empty, or this button's own
    /// character is dead. A dead character therefore cannot use its own resurrect item; only the
    /// partner's button can.
    /// </summary>
    public void Use()
    {
        if (gameManager.isGameOver)
        {
            return;
        }
        
        if (item == null)
        {
            return;
        }

        if (playerPosition == "left")
        {
            if (gameManager.leftPlayerManager.IsDead())
            {
                return;
            }
        }
        else
        {
            if (gameManager.rightPlayerManager.IsDead())
            {
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_HP)
        {
            if (playerPosition == "left")
            {
                // Healing is maximum health times the item's value, so 100 max health with a value
                // of 1 passes 100 to AddHp.
                gameManager.leftPlayerManager.AddHp(gameManager.leftPlayerManager.stat.maxHealthPoints * item.specialAbilityValue);
            }
            else
            {
                gameManager.rightPlayerManager.AddHp(gameManager.rightPlayerManager.stat.maxHealthPoints * item.specialAbilityValue);
            }
            
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
        }
        
        if (item.specialAbility == Item.SpecialAbility.ADD_MANA)
        {
            if (playerPosition == "left")
            {
                gameManager.leftPlayerManager.AddMana(gameManager.leftPlayerManager.stat.maxHealthPoints * item.specialAbilityValue);
            }
            else
            {
                gameManager.rightPlayerManager.AddMana(gameManager.rightPlayerManager.stat.maxHealthPoints * item.specialAbilityValue);
            }
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
        }

        if (item.specialAbility == Item.SpecialAbility.RESURRECT)
        {
            // Resurrect is called on both characters whenever either one is dead, including the
            // living one.
            if (gameManager.leftPlayerManager.IsDead() || gameManager.rightPlayerManager.IsDead())
            {
                gameManager.leftPlayerManager.Resurrect();
                gameManager.rightPlayerManager.Resurrect();
            }
            else
            {
                GameManager.instance.ShowOverlayInfoText(LocalizationManager.GetTranslation("Dynamic/No dead characters."), 2.5f);
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_DOUBLE_XP)
        {
            // The active check stops a second double experience buff from being registered while
            // one is running; ConsumableBuffManager receives the item itself.
            if (!ConsumableBuffManager.instance.IsDoubleXpActive())
            {
                ConsumableBuffManager.instance.AddElement(item);
                GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            }
            else
            {
                GameManager.instance.ShowOverlayInfoText(
                    LocalizationManager.GetTranslation("Dynamic/You already have a double experience buff."), 2.5f);
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_HASTE)
        {
            if (!ConsumableBuffManager.instance.IsHastePotionActive())
            {
                ConsumableBuffManager.instance.AddElement(item);
                GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            }
            else
            {
                GameManager.instance.ShowOverlayInfoText(
                    LocalizationManager.GetTranslation("Dynamic/You already have a haste potion buff."), 2.5f);
                return;
            }
        }

        if (item.specialAbility == Item.SpecialAbility.ADD_1_ABILITY_POINT)
        {
            if (playerPosition == "left")
            {
                // Adds one unspent ability point and turns on the level-up image for that
                // character.
                gameManager.leftPlayerManager.stat.unusedAbilityPoints++;
                gameManager.leftPlayerManager.levelUpImage.enabled = true;
            }
            else
            {
                gameManager.rightPlayerManager.stat.unusedAbilityPoints++;
                gameManager.rightPlayerManager.levelUpImage.enabled = true;
            }
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            GameManager.instance.audioManager.PlayerLevelUp();
        }

        if (item.specialAbility == Item.SpecialAbility.RESET_ABILITY_POINTS)
        {
            string playerName = "";
            if (playerPosition == "left")
            {
                gameManager.leftPlayerManager.ResetAbilityPoints();
                playerName = gameManager.leftPlayerManager.stat.name;
            }
            else
            {
                gameManager.rightPlayerManager.ResetAbilityPoints();
                playerName = gameManager.rightPlayerManager.stat.name;
            }
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            GameManager.instance.ShowOverlayInfoWithBg(
                string.Format(LocalizationManager.GetTranslation("Dynamic/You can reallocate your ability points for"),
                    playerName));
        }
        
        if (item.specialAbility == Item.SpecialAbility.RESET_DAILY_DUNGEON_TIMER)
        {
            GameManager.instance.audioManager.DrinkingPotion(playerPosition);
            GameManager.instance.dailyDungeonManager.ResetTimers();
            GameManager.instance.ShowOverlayInfoWithBg(
                LocalizationManager.GetTranslation("Dynamic/Arcane dungeon timers reset."));
        }

        // Reached for every ability that did not return early, including values no branch handles,
        // so the item is consumed in all those cases.
        item = null;
        consumableImageComponent.enabled = false;
        consumableImageComponent.sprite = null;

        if (playerPosition == "left")
        {
            gameManager.characterSheetManager.RemoveItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE,
                CharacterSheetManager.PlayerPosition.LEFT);
        }
        else
        {
            gameManager.characterSheetManager.RemoveItemAtSlot(CharacterSheetManager.SlotId.CONSUMABLE,
                CharacterSheetManager.PlayerPosition.RIGHT);
        }

        // Refreshes the sheet after the slot removal so its display matches the emptied slot.
        gameManager.characterSheetManager.UpdateSheet();
    }
}
