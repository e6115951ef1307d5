/*
 * Moves a player who enters this trigger to the target pad, marking the target so arriving there
 * does not send the player straight back.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public bool teleported = false;
    public Teleport target;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (teleported == false)
            {
                target.teleported = true;
                other.gameObject.transform.position = target.gameObject.transform.position;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Leaving the pad re-arms it.
            teleported = false;
        }
    }
}
