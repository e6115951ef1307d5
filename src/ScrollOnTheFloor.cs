/*
 * Clicking this floor scroll within 5 units, and not through UI, adds the note item to the
 * inventory, records the pickup, plays a sound and destroys the object.
 */
using UnityEngine;

public class ScrollOnTheFloor : MonoBehaviour {
  
  public int noteId;
  GameManager gameManager;

  void Awake() {
    gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
  }


  void OnMouseDown() {
    if (gameManager.IsPointerOverUIObject()) {
      return;
    }

    if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) <= 5f) {
      // A false result from AddItem leaves the scroll in place.
      if (GameManager.instance.inventoryManager.AddItem(GameManager.instance.itemManager.GetNoteItem(noteId), true)) {
        GameManager.instance.NotePickedUp(noteId);
        GameManager.instance.audioManager.DropPickup();
        Destroy(gameObject);
      }
    }
  }
}
