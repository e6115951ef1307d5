/*
 * Lock with two gem sockets: dropping an item whose id matches a socket's required id fills that
 * socket and shows its gem, and once both are filled the target door opens. The fill state lives
 * in skullGemLockData. UpdateStateAfterLoad replaces it from saved data and sets the door directly
 * to its opened state instead of calling Open. Clicking the skull within 7 units prints a chat
 * line and floating text chosen by how many sockets are filled.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

// Once both eyes are filled, the target door opens.
public class SkullGemLock : MonoBehaviour
{
    public GameObject leftEyeGemGo;
    public GameObject rightEyeGemGo;
    public int requiredLeftItemId;
    public int requiredRightItemId;
    public Door targetDoor;

    /// <summary>
    /// These strings act as translation keys: the click handler prefixes them with "Dynamic/"
    /// before translating.
    /// </summary>
    public string messageWhenBothEmpty = "Skull with empty sockets in the eyeholes";
    public string messageWhenOneFilled = "Skull with an empty socket in one of the eyehole";
    public string messageWhenBothFilled = "Skull with gems in the eyeholes";

    /// <summary>
    /// Serializable so the two fill flags can be stored and handed back through
    /// UpdateStateAfterLoad.
    /// </summary>
    [System.Serializable]
    public struct SkullGemLockData
    {
        public bool isLeftEyeFilled;
        public bool isRightEyeFilled;
    }
    public SkullGemLockData skullGemLockData;

    private GameManager gameManager;
    private void Awake()
    {
        // Finds the scene object by name; OnMouseUpAsButton relies on this reference.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Start()
    {
        // Both gems start hidden, and UpdateState only turns filled ones on; it never hides a gem.
        leftEyeGemGo.SetActive(false);
        rightEyeGemGo.SetActive(false);
        UpdateState();
    }

    public void UpdateStateAfterLoad(SkullGemLockData _skullGemLockData)
    {
        skullGemLockData = _skullGemLockData;
        UpdateState();

        // If both are true load door as opened.
        if (skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {
            targetDoor.SetToOpenedState();
        }
    }

    public void UpdateState()
    {
        if (skullGemLockData.isLeftEyeFilled)
        {
            leftEyeGemGo.SetActive(true);
        }
        if (skullGemLockData.isRightEyeFilled)
        {
            rightEyeGemGo.SetActive(true);
        }
    }

    // Player dropped a fitting item into one of the sockets.
    void ItemPlaced()
    {
        UpdateState();
        if (skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {
            targetDoor.Open();
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The item fits, you hear the sound of an opening door."), 3f);
        }
        else
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/The item fits!"), 2f);
        }
    }

    public bool Drop(Item item)
    {
        // The left id is checked first, so if both required ids are equal, every matching drop
        // fills only the left socket. A drop into an already filled socket still returns true and
        // repeats the message.
        if (item.id == requiredLeftItemId)
        {
            skullGemLockData.isLeftEyeFilled = true;
            ItemPlaced();
            return true;
        }
        else if (item.id == requiredRightItemId)
        {
            skullGemLockData.isRightEyeFilled = true;
            ItemPlaced();
            return true;
        }
        // Any other id returns false.
        FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/This item won't fit."), 1.5f);
        return false;
    }

    private void OnMouseUpAsButton()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }
        // Clicks over UI, or farther than 7 units from the player, are ignored.
        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 7f)
        {
            return;
        }
        AudioManager.instance.DecorativeElelmentClick();
        // Exactly one of the three messages is chosen: both sockets filled, one filled, or
        // neither.
        if (skullGemLockData.isLeftEyeFilled && skullGemLockData.isRightEyeFilled)
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothFilled));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothFilled), 3f);
        }
        else if (skullGemLockData.isLeftEyeFilled || skullGemLockData.isRightEyeFilled)
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenOneFilled));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenOneFilled), 3f);
        }
        else if (!skullGemLockData.isLeftEyeFilled && !skullGemLockData.isRightEyeFilled)
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothEmpty));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/" + messageWhenBothEmpty), 3f);
        }
    }
}
