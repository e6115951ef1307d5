/*
 * Runs the magic forge screen, where items placed in the input slots are matched against a recipe
 * list. StartForge picks the first recipe whose IsValid accepts the inputs, animates the inputs
 * away, and opens either the single-result panel or the salvage panel. Each panel's fade-in
 * completion calls ForgeSuccess, which marks every input used. A recipes panel lists discovered
 * recipes and, while the forge is open, can fill the inputs from the inventory for the chosen
 * recipe. Opening and closing the forge also moves the shared inventory view between the forge and
 * the inventory panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MagicForgeManager : MonoBehaviour
{
    public static MagicForgeManager instance;

    public GameObject forgePanel;
    public GameObject forgeResultPanelGo;
    public Transform inventoryContainerTransform;
    public GameObject useButtonGo;
    /// <summary>
    /// Results of the last salvage, kept between StartForge and TakeSalvageResultButton, which adds
    /// them to the inventory.
    /// </summary>
    List<Item> salvagResultItems = new List<Item>();

    public GameObject salvageResultPanelGo;
    public TextMeshProUGUI salvageResultText;
    public TextMeshProUGUI salvageResultPanelButtonText;

    public List<ForgeInput> forgeInputs = new List<ForgeInput>();
    /// <summary>
    /// The order decides which recipe wins when several accept the same inputs, because
    /// GetValidRecipe returns the first match.
    /// </summary>
    private List<BaseMagicForgeRecipe> recipes = new List<BaseMagicForgeRecipe>();

    public GameObject fillButtonGo;

    public GameObject recipesPanelGo;
    public GameObject recipesPanelRecipeButtonPrefabGo;
    public Transform recipesPanelButtonParentTransform;
    public TextMeshProUGUI recipesPanelNameText;
    public TextMeshProUGUI recipesPanelDescriptionText;

    /// <summary>
    /// foundRecipes decides which buttons the recipes panel shows; RecipeFound and RecipePickedUp
    /// keep repeats out of both lists.
    /// </summary>
    public List<int> foundRecipes = new List<int>();
    public List<int> pickedUpRecipes = new List<int>();

    /// <summary>
    /// Set by OpenForgePanel and CloseForgePanel; the Fill button is offered only while it is true.
    /// </summary>
    [HideInInspector]
    public bool isMagicForgeOpen = false;

    public ForgeResult forgeResult;

    /// <summary>
    /// The recipe chosen in the recipes panel, which Fill reads; OpenRecipesPanel resets it to
    /// null, so Fill needs a fresh selection.
    /// </summary>
    BaseMagicForgeRecipe selectedRecipe;

    void Awake()
    {
        // A second instance destroys itself before registering any recipes.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        // recipes
        recipes.Add(new FourToOne());
        recipes.Add(new HealthPotion());
        recipes.Add(new TierUpgrade());
        recipes.Add(new SmallHealthPotion());
        recipes.Add(new StatUpgrade());
        recipes.Add(new LargeDoubleXP());
        recipes.Add(new LargeHastePotion());
        recipes.Add(new RelicCreator());
        recipes.Add(new ChitinStone());
        recipes.Add(new KurewanRune());
        recipes.Add(new AirElementOrb());
        recipes.Add(new WaveOfRenewal());
        recipes.Add(new Salvage());
        recipes.Add(new GemstoneInsert());
        recipes.Add(new GemstoneUpgrade());
        recipes.Add(new SocketCreator());
        recipes.Add(new GemstoneRemove());

        // All three panels start hidden until their open methods show them.
        forgePanel.SetActive(false);
        recipesPanelGo.SetActive(false);
        salvageResultPanelGo.SetActive(false);

    }

    public void RecipeFound(int _recipeId)
    {
        if (!this.foundRecipes.Contains(_recipeId))
        {
            this.foundRecipes.Add(_recipeId);
        }
    }

    public void RecipePickedUp(int _recipeId)
    {
        if (!this.pickedUpRecipes.Contains(_recipeId))
        {
            this.pickedUpRecipes.Add(_recipeId);
        }
    }

    public BaseMagicForgeRecipe GetRecipeById(int _id)
    {
        return this.recipes.Find(r => r.id == _id);
    }

    public void OpenRecipesPanel()
    {
        GuiManager.instance.HideItemInfo();
        this.selectedRecipe = null;
        fillButtonGo.SetActive(false);
        GameManager.instance.audioManager.UiCommonClick();
        recipesPanelNameText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Select a recipe.");
        recipesPanelDescriptionText.text = ("");
        this.recipesPanelGo.SetActive(true);
        this.recipesPanelGo.GetComponent<CanvasGroup>().alpha = 1;
        this.recipesPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        // Destroy takes effect at the end of the frame, so the old buttons can be removed while
        // their parent's children are iterated. New buttons follow the order in which recipes were
        // found, and an id with no registered recipe passes null to Init.
        foreach (Transform child in this.recipesPanelButtonParentTransform)
        {
            Destroy(child.gameObject);
        }
        foreach (var _id in this.foundRecipes)
        {
            GameObject newButton = Instantiate(this.recipesPanelRecipeButtonPrefabGo, this.recipesPanelButtonParentTransform);
            newButton.GetComponent<RecipesPanelButtonUi>().Init(this.GetRecipeById(_id));
        }
    }

    public void RecipesPanelSelectRecipe(BaseMagicForgeRecipe _selectedRecipe)
    {
        this.recipesPanelNameText.text = (_selectedRecipe.recipeName);
        this.recipesPanelDescriptionText.text = (_selectedRecipe.recipeDescription);
        this.selectedRecipe = _selectedRecipe;

        // The Fill button appears only when the forge is open and the recipe is fillable; in every
        // other case it is hidden.
        if (this.isMagicForgeOpen)
        {
            if (this.selectedRecipe.isFillable)
            {
                this.fillButtonGo.SetActive(true);
            }
            else
            {
                this.fillButtonGo.SetActive(false);
            }
        }
        else
        {
            this.fillButtonGo.SetActive(false);
        }
    }

    public void CloseRecipesPanel()
    {
        GameManager.instance.audioManager.UiCommonClick();
        this.recipesPanelGo.SetActive(false);
    }

    public Item GetItemInInput(int _inputId)
    {
        // Indexes the list directly, so an id outside 0 to Count-1 throws.
        return this.forgeInputs[_inputId].item;
    }

    public void AddItem(Item _itemToAdd, int _inventorySlotId)
    {
        // Puts the item in the first empty input only, then removes exactly one unit from the
        // given inventory slot. When every input is full, nothing is placed and the inventory is
        // left unchanged.
        foreach (var item in this.forgeInputs)
        {
            if (item.item == null)
            {
                item.SetItem(_itemToAdd);
                GameManager.instance.inventoryManager.RemoveItemAtSlot(_inventorySlotId, 1);
                GameManager.instance.inventoryManager.UpdateInventory();
                return;
            }
        }
    }

    public BaseMagicForgeRecipe GetValidRecipe()
    {
        // go through every known recipe and check if items match
        foreach (var recipe in this.recipes)
        {
            if (recipe.IsValid(this.forgeInputs))
            {
                return recipe;
            }
        }
        // Null means no recipe accepts the inputs, and StartForge reports that to the player.
        return null;
    }

    public void StartForge()
    {
        // At least one free inventory slot is required before any recipe is tried.
        if (GameManager.instance.inventoryManager.GetEmptySpaceCount() <= 0)
        {
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return;
        }
        BaseMagicForgeRecipe _recipe = GetValidRecipe();
        if (_recipe != null)
        {
            Analytics.CustomEvent("ForgeUsed", new Dictionary<string, object> { { "recipeName", _recipe.recipeName } });
            GameManager.instance.audioManager.ForgeStat();
            useButtonGo.SetActive(false);

            foreach (var item in forgeInputs)
            {
                // Each input image slides to its target in 0.5 s; the result panels wait 0.5 s
                // before fading in, so the two line up.
                item.image.gameObject.GetComponent<RectTransform>().DOAnchorPos(item.moveToPosition.localPosition, 0.5f).SetEase(Ease.InBack);
            }

            if (_recipe.isSalvageRecipe)
            {
                Analytics.CustomEvent("ForgeSalvage");
                GameManager.instance.audioManager.ForgeStat();
                salvagResultItems = _recipe.GetResults(forgeInputs);
                salvageResultText.text = "";
                foreach (var item in salvagResultItems)
                {
                    // Each result gets its own "1 name" line, so two identical items show as two
                    // lines rather than "2 name".
                    salvageResultText.text += "1 " + item.name + "\n";
                }

                if (salvagResultItems.Count == 0)
                {
                    salvageResultText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/No items.");
                    salvageResultPanelButtonText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Close");
                }
                else
                {
                    salvageResultPanelButtonText.text = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Take item");
                }

                OpenSalvageResultPanel();
                return;
            }
            else
            {
                // Only the first result is used, so a non-salvage recipe must return at least one
                // item, or the [0] index throws.
                forgeResult.SetItem(_recipe.GetResults(forgeInputs)[0]);
                OpenForgeResultPanel();
                return;
            }
        }
        else
        {
            Analytics.CustomEvent("ForgeUsedNotValid");
            GameManager.instance.audioManager.UiCommonClick();
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The forge is not accepting these items."));
        }
    }

    private void OpenForgeResultPanel()
    {
        forgeResultPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        forgeResultPanelGo.SetActive(true);
        forgeResultPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // The inputs are consumed only when the fade-in completes, about 0.8 s after this call (a
        // 0.5 s delay plus a 0.3 s fade).
        this.forgeResultPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).OnComplete(() =>
        {
            ForgeSuccess();
            return;
        });
    }

    public void TakeSalvageResultButton()
    {
        // Adds every salvaged item, then puts the input images back at full alpha and their home
        // position so the next forge starts from the usual layout.
        foreach (var item in salvagResultItems)
        {
            GameManager.instance.inventoryManager.AddItem(item);
        }
        useButtonGo.SetActive(true);
        foreach (var item in forgeInputs)
        {
            item.image.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            item.image.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        salvageResultPanelGo.SetActive(false);
        GameManager.instance.inventoryManager.UpdateInventory();
    }

    private void OpenSalvageResultPanel()
    {
        salvageResultPanelGo.GetComponent<CanvasGroup>().alpha = 0;
        salvageResultPanelGo.SetActive(true);
        salvageResultPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        this.salvageResultPanelGo.GetComponent<CanvasGroup>().DOFade(1, 0.3f).SetDelay(0.5f).OnComplete(() =>
        {
            ForgeSuccess();
            return;
        });
    }

    public void CloseForgeResultPanel()
    {
        // Restores the input images the same way as TakeSalvageResultButton, but adds nothing to
        // the inventory here.
        GameManager.instance.audioManager.UiCommonClick();

        useButtonGo.SetActive(true);
        foreach (var item in forgeInputs)
        {
            item.image.gameObject.GetComponent<CanvasGroup>().alpha = 1;
            item.image.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
        forgeResultPanelGo.SetActive(false);
    }

    private void ForgeSuccess()
    {
        forgeInputs.ForEach((item) =>
        {
            item.Used();
        });
    }

    public void OpenForgePanel()
    {
        forgePanel.SetActive(true);
        this.forgePanel.GetComponent<CanvasGroup>().alpha = 0;
        this.forgePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        this.forgePanel.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
        GameManager.instance.inventoryManager.UpdateInventory();
        // The single inventory view is reparented into the forge panel so it shows there;
        // CloseForgePanel moves it back.
        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.forgePanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        this.isMagicForgeOpen = true;
    }

    public void ResetInput()
    {
        GameManager.instance.audioManager.UiCommonClick();
        forgeInputs.ForEach((item) =>
        {
            item.Reset();
        });

    }

    public void CloseForgePanel()
    {
        GuiManager.instance.HideItemInfo();
        GameManager.instance.audioManager.UiCommonClick();
        this.isMagicForgeOpen = false;
        // The inputs are reset at once, before the fade-out starts.
        ResetInput();
        this.forgePanel.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            // After the fade, the panel is moved to x -1280 and deactivated, the inventory view
            // returns to its own panel, and any dragged item is cleared.
            this.forgePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1280, 0);
            GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
            GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

            GameManager.instance.inventoryManager.ClearDraggableItem();
            this.forgePanel.SetActive(false);
        });
    }

    public void Fill()
    {
        GameManager.instance.audioManager.UiCommonClick();

        forgeInputs.ForEach((item) =>
        {
            item.Reset();
        });
        var itemCount = 0;
        // Counts how many required ids the inventory holds as often as the recipe lists them,
        // before anything is moved.
        foreach (var _itemId in selectedRecipe.requiredItemIds)
        {
            // For required ids {A, A, B}, each A needs at least two A in the inventory and B needs
            // one B; with one A and one B, only B counts, so itemCount is 1 of 3.
            if (GameManager.instance.inventoryManager.inventory.GetItemCount(_itemId) >= selectedRecipe.requiredItemIds.FindAll(id => id == _itemId).Count)
            {
                itemCount++;
            }
        }


        // Items are moved even when the count falls short, one per listed id, each taken from the
        // slot GetItemSlotId reports; ids with no slot (-1) are skipped.
        foreach (var _itemId in selectedRecipe.requiredItemIds)
        {

            int _itemSlotId = GameManager.instance.inventoryManager.inventory.GetItemSlotId(_itemId);
            if (_itemSlotId != -1)
            {
                AddItem(GameManager.instance.itemManager.GetItemById(_itemId), _itemSlotId);
            }
        }

        AudioManager.instance.UiItemPositionChange();

        this.CloseRecipesPanel();
        // The warning comes after the partial fill, so the player still sees whatever could be
        // placed.
        if (itemCount < selectedRecipe.requiredItemIds.Count)
        {
            GameManager.instance.ShowOverlayInfoWithBg("You don't have all the required ingredients.");
        }
    }
}
