/*
 * Opens the forge panel when this object is clicked, unless the pointer is over UI or the player
 * is more than 12 units away.
 */
using UnityEngine;

public class MagicForgeWorldClick : MonoBehaviour
{
    private void OnMouseDown()
    {
        if(GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 12)
        {
            return;
        }

        MagicForgeManager.instance.OpenForgePanel();
    }
}
