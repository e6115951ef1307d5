/*
 * Reacts to an item dropped on a decoration. When the item's id equals requiredItemId and the
 * action is OPEN_SECRET_DOOR, it opens the linked secret door and shows a message.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class DecorationDroppable : MonoBehaviour {
    public ActionType actionType;


    [FormerlySerializedAs("targetSectedDoor")]
    public SecretDoor targetSecretDoor;

    public int requiredItemId;

    [Serializable]
    public enum ActionType {
        OPEN_SECRET_DOOR,
        OPEN_DOOR
    }

    // Use this for initialization
    private void Start() {
    }

    /// <summary>
    /// Returns true only for a matching id with OPEN_SECRET_DOOR. A matching id with OPEN_DOOR
    /// shows no text and returns false.
    /// </summary>
    public bool Drop(Item item) {
        if (item.id == requiredItemId) {
            if (actionType == ActionType.OPEN_SECRET_DOOR) {
                targetSecretDoor.Open();
                FloatingTextManager.instance.ShowText("The item fits, a secret door opens!");
                return true;
            }
        }
        else {
            FloatingTextManager.instance.ShowText("This item won't fit.",1.5f);
        }

        return false;
    }
}
