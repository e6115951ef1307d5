/*
 * Lets the player click a recipe lying in the world to pick it up. Clicks over UI, or more than 5
 * units from the player, are ignored. Only when the inventory accepts the recipe item is the forge
 * told and the object destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MagicForgeRecipeOnFloor : MonoBehaviour
{
    public int recipeId;

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5)
        {
            return;
        }

        if (GameManager.instance.inventoryManager.AddItem(GameManager.instance.itemManager.GetRecipeItem(recipeId), true, 1, -1, true))
        {
            MagicForgeManager.instance.RecipePickedUp(recipeId);
            GameManager.instance.audioManager.DropPickup();
            Destroy(gameObject);
        }
    }
}
