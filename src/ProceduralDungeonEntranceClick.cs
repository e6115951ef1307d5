/*
 * Handles a click on the dungeon entrance. The click is ignored over UI or when the player is more
 * than 7 units away. Otherwise it plays the click sound, marks the main entrance found, opens the
 * procedural dungeons quest panel and activates the teleport.
 */
using I2.Loc;
using UnityEngine;

public class ProceduralDungeonEntranceClick : MonoBehaviour
{
    
    private void OnMouseUpAsButton()
    {
        if (GameManager.instance.IsPointerOverUIObject()) return;

        Vector3 playerPosition = GameManager.instance.playerPrefab.transform.position;
        if (Vector3.Distance(transform.position, playerPosition) > 7f) return;
        
        AudioManager.instance.DecorativeElelmentClick();
        ProceduralChallengeManager.instance.MainEntranceFound();
        GameManager.instance.OpenQuestPanel("proceduralDungeons");
        GameManager.instance.TeleportActivated();
    }
}
