/*
 * Lets the player collect a pickup in the scene by clicking it. The click is ignored over UI or
 * when the pickup is more than 5 units from the player. Otherwise its item ids and gold go to the
 * inventory; only if that succeeds does a sound play, the GameManager record the pickup by object
 * name and the object get destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class ItemOnFloor : MonoBehaviour
{
    public int goldAmount = 0;
    public List<int> itemIds = new List<int>();
    GameManager gameManager;
    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void OnMouseDown()
    {
        // Check if IsPointerOverUIObject
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position) > 5f)
        {
            return;
        }
        if (gameManager.inventoryManager.AddItemsById(itemIds,goldAmount))
        {
            gameManager.audioManager.DropPickup();
            gameManager.ItemOnFloorPickedUp(this.transform.name);
            Destroy(gameObject);
        }
    }
}
