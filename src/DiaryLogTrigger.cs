/*
 * Reports diary entry entryId to the game manager every time a collider tagged Player enters this
 * trigger.
 */
using UnityEngine;

public class DiaryLogTrigger : MonoBehaviour
{
    public int entryId = 1;
    
    protected GameManager gameManager;

    public void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            gameManager.DiaryEntryFound(entryId);
        }
    }
}
