/*
 * Shows a description in chat and as floating text when the player clicks a decoration within 7
 * units, unless the click lands on UI. The text comes from the localization term DecorationClick/
 * plus description when that term exists; otherwise the raw description is shown as is.
 */
using UnityEngine;
using I2.Loc;

public class DecorationClick : MonoBehaviour
{
    public string description = "Nothing interesting...";
    public float showTimeInSeconds = 1.5f;

    private GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    /// <summary>
    /// Unity calls this only when the mouse is released over the same collider it was pressed on.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 7f)
        {
            return;
        }

        AudioManager.instance.DecorativeElelmentClick();

        if (LocalizationManager.GetTermData("DecorationClick/" + description) == null)
        {
            gameManager.AddChatLine(description);
            FloatingTextManager.instance.ShowText(description, showTimeInSeconds);
        }
        else
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("DecorationClick/" + description));
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("DecorationClick/" + description), showTimeInSeconds);
        }
    }
}
