/*
 * Button for one forge recipe: Init stores the recipe and shows its name, and Select passes that
 * recipe to MagicForgeManager.
 */
using UnityEngine;
using TMPro;

public class RecipesPanelButtonUi : MonoBehaviour
{


    public BaseMagicForgeRecipe recipe;
    public TextMeshProUGUI nameText;

    public void Select()
    {
        MagicForgeManager.instance.RecipesPanelSelectRecipe(recipe);
    }

    public void Init(BaseMagicForgeRecipe _recipe)
    {
        recipe = _recipe;
        nameText.text = recipe.recipeName;
    }



}
