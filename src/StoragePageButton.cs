/*
 * Page buttons for the storage chest. A click, or hovering while an item is being dragged,
 * switches the chest view to pageNr. Each button is interactable only when the chest has enough
 * slots to reach its page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Class that stores properties and methods for controlling storage page button behavior.
/// </summary>
public class StoragePageButton : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Button button;
    public GameObject lockedGo; 
    public GameObject textGo;  

    public int pageNr = 1;

    public void Click()
    {
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.SwitchStorageChestPage(pageNr);
    }

    public void OnDrop(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering with a dragged item turns the page so the item can be dropped onto another
        // page; locked pages are skipped because their button is not interactable.
        if (GuiManager.instance.inventoryDragElement.item != null && button.interactable)
        {
            GuiManager.instance.SwitchStorageChestPage(pageNr);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }

    void Start()
    {
        // Start clears any dragged item, hides the locked and text objects, and makes only page 1
        // clickable before UpdateButtonState applies the slot thresholds.
        GuiManager.instance.inventoryDragElement.item = null;
        lockedGo.SetActive(false);
        textGo.SetActive(false);
        if (pageNr == 1)
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
        UpdateButtonState();
    }

    /// <summary>
    /// Pages 2, 3 and 4 need at least 26, 51 and 76 slots. Example: with 28 slots, page 2 is
    /// enabled alongside page 1, while pages 3 and 4 stay off. Any other pageNr keeps its current
    /// state.
    /// </summary>
    public void UpdateButtonState()
    {
        if (pageNr == 1)
        {
            button.interactable = true;
        }

        if (pageNr == 2)
        {
            if (StorageChestManager.instance.GetNumberOfSlots() < 26)
            {
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
        }

        if (pageNr == 3)
        {
            if (StorageChestManager.instance.GetNumberOfSlots() < 51)
            {
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
        }

        if (pageNr == 4)
        {
            if (StorageChestManager.instance.GetNumberOfSlots() < 76)
            {
                button.interactable = false;
            }
            else
            {
                button.interactable = true;
            }
        }
    }
}
