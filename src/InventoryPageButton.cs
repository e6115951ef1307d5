/*
 * Represents one numbered inventory page tab. A click plays a sound and asks GuiManager to switch
 * to its page. UpdateSelectedState highlights the tab when its number matches the selected page,
 * and UpdateButtonState enables it only when the inventory has enough slots for that page. While
 * an item is being dragged, hovering an enabled tab switches to its page, using the drag element
 * found in Awake.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryPageButton : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler {

    public int pageNr = 1;

    public Button button;

    public GameObject lockedGo;

    public GameObject textGo;

    public GameObject selectedGo;


    GameObject inventoryDragElementObject;
    InventoryDragElement inventoryDragElement;

    private void Awake() {
        // GameObject.Find only returns active objects, so an active object named
        // InventoryDragElement must exist when this Awake runs.
        inventoryDragElementObject = GameObject.Find("InventoryDragElement");
        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    public void Click() {
        AudioManager.instance.UiItemPositionChange();
        GuiManager.instance.SwitchInventoryPage(pageNr);
    }

    void Start()
    {
        lockedGo.SetActive(false);
        textGo.SetActive(false);

        UpdateButtonState();
    }

    public void UpdateSelectedState(int _selectedPageNr)
    {
        if (pageNr == _selectedPageNr) {
            selectedGo.SetActive(true);
        }
        else {
            selectedGo.SetActive(false);
        }
    }

    /// <summary>
    /// Each page unlocks at a slot threshold: page 2 at 26 slots, page 3 at 51, page 4 at 76. With
    /// 60 slots, pages 1 to 3 are interactable and page 4 is not; any other page number keeps its
    /// current state.
    /// </summary>
    public void UpdateButtonState()
    {
        if(pageNr == 1) {
            button.interactable = true;
        }
        if (pageNr == 2) {
            if(GameManager.instance.inventoryManager.GetNumberOfSlots() < 26) {
                button.interactable = false;
            }
            else {
                button.interactable = true;
            }
        }
        if(pageNr == 3) {
            if (GameManager.instance.inventoryManager.GetNumberOfSlots() < 51) {
                button.interactable = false;
            }
            else {
                button.interactable = true;
            }
        }
        if(pageNr == 4) {
            if (GameManager.instance.inventoryManager.GetNumberOfSlots() < 76) {
                button.interactable = false;
            }
            else {
                button.interactable = true;
            }
        }
    }
    public void OnDrop(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hovering switches pages only while an item is being dragged and the tab is enabled, so a
        // dragged item cannot be carried onto a page that is not yet unlocked.
        if (inventoryDragElement.item != null && button.interactable) {
            GuiManager.instance.SwitchInventoryPage(pageNr);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
}
