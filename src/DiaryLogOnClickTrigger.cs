/*
 * Reports diary entry entryId to the game manager when this object is clicked within 5 units of
 * the player and the pointer is not over UI.
 */
using UnityEngine;

public class DiaryLogOnClickTrigger : MonoBehaviour
{
    public int entryId = 1;

    protected GameManager gameManager;

    public void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5f)
        {
            return;
        }

        gameManager.DiaryEntryFound(entryId);
    }
}
