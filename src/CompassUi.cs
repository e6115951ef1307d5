/*
 * Handles a press on this UI element: it toggles the minimap when one is available, and otherwise
 * shows a notice that the map hasn't been found.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CompassUi : MonoBehaviour,IPointerDownHandler
{
    

    public void OnPointerDown(PointerEventData eventData)
    {
        // Availability is asked on each press, not stored, so every press uses the current answer.
        if (GuiManager.instance.IsMinimapAvailable())
        {
            GuiManager.instance.ToggleMinimap();
        }
        else
        {
            GameManager.instance.ShowOverlayInfoWithBg("You haven't found the map of this level yet.");
        }
    }
}
