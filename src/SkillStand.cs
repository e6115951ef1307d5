/*
 * A clickable pickup that grants one skill a single time. A click close enough marks it taken and
 * hides its sparkle. It can also wake linked enemies, and it tells the game manager which skill
 * was collected.
 */
using UnityEngine;

public class SkillStand : MonoBehaviour
{
    private GameManager gameManager;
    public int skillId;
    private GameObject sparkle;

    public bool isTriggerSpawn;
    public GameObject[] triggerEnemies;

    [System.Serializable]
    public struct SkillStandData
    {
        public bool isPickedUp;
    }

    public SkillStandData skillStandData;

    private void Awake()
    {
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        this.sparkle = this.transform.Find("Sparkle").gameObject;
    }

    /// <summary>
    /// Public, so the taken state can be applied without the click path, which also skips the enemy
    /// spawn, the sound and the game manager call.
    /// </summary>
    public void SetPickedUpState()
    {
        this.sparkle.SetActive(false);

        skillStandData.isPickedUp = true;
    }

    private void OnMouseDown()
    {
        if(gameManager.IsPointerOverUIObject())
        {
            return;
        }

        if(this.skillStandData.isPickedUp)
        {
            return;
        }

        // Clicks from more than 5 units away from the player's object are ignored, so the player
        // must walk up to the stand first.
        if(Vector3.Distance(this.transform.position, gameManager.playerPrefab.transform.position) > 5)
        {
            return;
        }

        if(this.isTriggerSpawn && triggerEnemies != null)
        {
            for (int i = 0; i < triggerEnemies.Length; i++)
            {
                this.triggerEnemies[i].SetActive(true);
            }
        }

        SetPickedUpState();
        this.gameManager.audioManager.SkillPickedUp();
        this.gameManager.SkillPickedUp(this.skillId);
    }
}
