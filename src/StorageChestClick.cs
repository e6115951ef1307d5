using UnityEngine;

// Running when player click on storage chest in game
public class StorageChestClick : MonoBehaviour
{
    /// <summary>
    /// Clicks over UI, or from more than 5 units away, do nothing.
    /// </summary>
    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }
        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5f)
        {
            return;
        }
        StorageChestManager.instance.OpenStorageChestPanel();
    }
}
