/*
 * Clicking this floor map within 5 units, and not through UI, adds the map item to the inventory,
 * records the pickup by mapId, plays a sound and destroys the object.
 */
using UnityEngine;

public class ScrollOnTheFloorMap : MonoBehaviour {
  
  public string mapId = "";
  GameManager gameManager;

  void Awake() {
    gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
  }


  void OnMouseDown() {
    if (gameManager.IsPointerOverUIObject()) {
      return;
    }

    if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) <= 5f) {
      // A false result from AddItem leaves the map in place.
      if (GameManager.instance.inventoryManager.AddItem(GameManager.instance.itemManager.GetMapItem(mapId), true)) {
        GameManager.instance.MapPickedUp(mapId);
        GameManager.instance.audioManager.DropPickup();
        Destroy(gameObject);
      }
    }
  }
}
