/*
 * Opens the talk panel for a clicked NPC. Clicks over UI, or from more than 8 world units away
 * from the player, are ignored. Otherwise the enum value picks which GameManager NPC becomes
 * openedNpc, and for the blacksmith and the lucky chest vendor the named scene animator switches
 * from working to talking.
 */
using UnityEngine;

public class NpcClick : MonoBehaviour
{
    private GameManager gameManager;
    public BaseNpc.Npc npc;

    void Awake()
    {
        // GameManager is found by object name, so an object called "GameManager" must exist at
        // Awake.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject()) return;
        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 8) return;
        
        // An enum value with no branch leaves openedNpc as it was, yet the panel still opens.
        if (npc == BaseNpc.Npc.BLACKSMITH)
        {
            Animator animator = GameObject.Find("BlacksmithWithHammer").GetComponent<Animator>();
            animator.SetBool("Talk", true);
            animator.SetBool("Work", false);

            gameManager.openedNpc = gameManager.npcBlacksmith;
        } else if (npc == BaseNpc.Npc.GUARD_AT_LEVEL_3)
        {
            gameManager.openedNpc = gameManager.npcGuardAtLevel3;
        }
        else if (npc == BaseNpc.Npc.GUARD_AT_LEVEL_1)
        {
            gameManager.openedNpc = gameManager.npcGuardAtLevel1;
        }
        else if (npc == BaseNpc.Npc.GUARD_AT_LEVEL_9)
        {
            gameManager.openedNpc = gameManager.npcGuardAtLevel9;
        }
        else if (npc == BaseNpc.Npc.LUCKY_CHEST_VENDOR)
        {
            Animator animator = GameObject.Find("LuckyChestVendorNPC").GetComponent<Animator>();
            animator.SetBool("Talk", true);
            animator.SetBool("Work", false);

            gameManager.openedNpc = gameManager.luckyChestVendor;
        }

        gameManager.OpenNpcTalkPanel();
    }
}
