/*
 * Opens a secret door once when clicked near the player, like the other switch, but the door is
 * assigned in the inspector and the switch itself does not move.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SecretDoorSwitchProcedural : MonoBehaviour
{
    /// <summary>
    /// Must be set in the inspector. A null door throws on the first click that gets past the UI
    /// check.
    /// </summary>
    public SecretDoor secretDoor;

    void OnMouseDown()
    {
        // Daires arayüz üzerindeyken nesnelere tıklanmasını engeller.
        if (EventSystem.current.IsPointerOverGameObject()){
            return;
        }

        if (secretDoor.secretDoorData.isOpened)
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5)
        {
            return;
        }

        secretDoor.secretDoorData.isOpened = true;
        secretDoor.Open();
    }
}
