/*
 * Lets the player break a clickable object by clicking it while within 5 units, unless the pointer
 * is over UI, and award gold. Gold is either a random amount for the drop level or the preset
 * goldAmount. If the amount is zero, a localized empty message is shown instead. Breaking plays
 * the sound and swaps the "Intact" child for the "Broken" one. SetToBreaked restores that broken
 * state with no reward or sound. Awake must run first, because it finds the GameManager and the
 * child objects.
 */
using UnityEngine;
using I2.Loc;

public class Breakable : MonoBehaviour
{
    [System.Serializable]
    public struct BreakableData
    {
        public bool isOpened;
    }

    public BreakableData breakableData;
    public bool isRandom = true;
    public int dropLevel = 0;

    // should only be used if isRandom = false
    public int goldAmount = 0;

    private int generatedGoldAmount;

    private GameManager gameManager;
    private AudioSource breakSource;
    private GameObject intact;
    private GameObject broken;
    private BoxCollider boxCollider;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        intact = transform.Find("Intact").gameObject;
        broken = transform.Find("Broken").gameObject;
        boxCollider = transform.GetComponent<BoxCollider>();
        breakSource = transform.GetComponent<AudioSource>();

        breakableData.isOpened = false;
    }

    int GetDropLevel()
    {
        // A dropLevel of 0 means the left player's current level is used instead.
        if (dropLevel == 0)
            return gameManager.leftPlayerManager.stat.level;

        return dropLevel;
    }

    // this can be called later on when the scene already is loaded
    public void SetToBreaked()
    {
        breakableData.isOpened = true;
        boxCollider.enabled = false;
        intact.SetActive(false);
        broken.SetActive(true);
    }

    bool IsDropSomething()
    {
        // The integer Range excludes its upper bound, so rand is 0 to 100 inclusive; 30 of 101
        // outcomes return false, giving roughly a 70% drop chance.
        int rand = UnityEngine.Random.Range(0, 101);
        if (rand < 30)
            return false;

        return true;
    }

    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
            return;

        if (breakableData.isOpened)
            return;

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) <= 5.0f)
        {
            if (isRandom)
            {
                // random amount of gold
                if (IsDropSomething())
                {
                    generatedGoldAmount = gameManager.itemManager.GetGoldForLevel(GetDropLevel());
                }
            } else
            {
                // preset amount of gold
                generatedGoldAmount = goldAmount;
            }
            

            // When the roll fails, generatedGoldAmount is never assigned and keeps its default 0,
            // so this branch shows the empty message.
            if (generatedGoldAmount == 0)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Empty..."));

                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Empty..."), 1.5f);
            } else
            {
                gameManager.inventoryManager.AddGold(generatedGoldAmount, 2f);
            }

            // set breakable to broken
            breakSource.Play();
            // Setting isOpened makes the check above return early on any later click.
            breakableData.isOpened = true;
            boxCollider.enabled = false;
            intact.SetActive(false);
            broken.SetActive(true);
        }
    }
}
