/*
 * Makes a wall piece slide open with a DOTween animation and a sound when a switch calls Open, or
 * puts it straight into the open position through SetToOpenedState. The serializable
 * secretDoorData struct holds the opened and moving flags, and the switch components read it
 * before they open the door again. Clicking the door itself only shows a hint text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SecretDoor : MonoBehaviour
{
    public enum OpenDirection
    {
        VERTICAL,
        HORIZONTAL,
        PROCEDURAL
    }

    [System.Serializable]
    public struct SecretDoorData
    {
        public bool isOpened;
        public bool isMoving;
    }

    public string clickText = "Something strange...";
    public OpenDirection openDirection;
    /// <summary>
    /// This is a public field, not a property, so other scripts can write secretDoorData.isOpened
    /// straight into this component's own copy of the struct.
    /// </summary>
    public SecretDoorData secretDoorData;
    /// <summary>
    /// Duration in seconds of the main slide. The PROCEDURAL first step takes an eighth of it,
    /// which is 3.5 / 8 = 0.4375 s by default.
    /// </summary>
    public float moveTime = 3.5f;
    private GameManager gameManager;
    public AudioClip openSound;
    private AudioSource audioSource;

    private void Awake()
    {
        // A scene object named exactly GameManager must exist, because GameObject.Find returns
        // null otherwise and the GetComponent call then throws.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = transform.GetComponent<AudioSource>();
    }

    public void PlayOpenSound()
    {
        audioSource.clip = openSound;
        audioSource.Play();
    }

    public void SetToOpenedState()
    {
        // Sets local y to 3.8 at once, with no tween, no sound and no change to isMoving. This
        // matches the end of Open's vertical slide only when the closed local y is 0, because Open
        // moves by 3.8 relative to the start.
        transform.localPosition = new Vector3(transform.localPosition.x, 3.8f, transform.localPosition.z);
        secretDoorData.isOpened = true;
    }

    public void Open()
    {
        PlayOpenSound();
        // isMoving stays true until the last tween's OnComplete clears it.
        secretDoorData.isMoving = true;
        secretDoorData.isOpened = true;

        if (openDirection == OpenDirection.HORIZONTAL)
        {

        }
        else if (openDirection == OpenDirection.PROCEDURAL)
        {
            // Two chained tweens: first a world-space shift of 0.4 along the door's left, then a
            // relative rise of 3.8 in world y.
            transform.DOMove(-transform.right * 0.4f, moveTime / 8f).SetRelative().OnComplete(() =>
            {
                transform.DOMoveY(3.8f, moveTime).SetRelative().OnComplete(() =>
                {
                    secretDoorData.isMoving = false;
                });
            });
        }
        else
        {
            // Reached for VERTICAL. The door rises 3.8 in local y relative to where it starts.
            transform.DOLocalMoveY(3.8f, moveTime).SetRelative().OnComplete(() =>
            {
                secretDoorData.isMoving = false;
            });
        }
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject()) {
            return;
        }

        // Clicks from more than 5 world units away from the player are ignored.
        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5)
        {
            return;
        }

        if (clickText != "")
        {
            gameManager.AddChatLine(clickText);
            // The chat gets the raw clickText, while the floating text shows its translation,
            // looked up under Dynamic/ plus that text, for 1.5 seconds.
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/" + clickText), 1.5f);
        }
    }
}
