/*
 * Singleton that spawns loot notices into a container and can close them all. The first instance
 * clears any children left in the container; any later instance destroys its own object.
 */
using UnityEngine;

public class LootOverlayManager : MonoBehaviour {

    public static LootOverlayManager instance;

    public Transform containerTransform;

    public GameObject lootOverlayPrefab;

    private void Awake()
    {
        if (instance != null)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            instance = this;
            foreach (Transform child in containerTransform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }

    public void ShowLoot(Item itemToShow)
    {
        GameObject prefab = GameObject.Instantiate(lootOverlayPrefab, containerTransform);
        LootOverlayElement lootOverlayElement = prefab.GetComponent<LootOverlayElement>();
        lootOverlayElement.Init(itemToShow);
    }


    public void CloseAll()
    {
        // Each child must carry a LootOverlayElement. Destroy is deferred to the end of the frame,
        // so closing children here does not disturb the loop.
        foreach (Transform child in containerTransform)
        {
            LootOverlayElement lootOverlayElement = child.GetComponent<LootOverlayElement>();
            lootOverlayElement.Close();
        }
    }
}
