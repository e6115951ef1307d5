/*
 * Keeps a single minimap controller that places minimap sprites on level geometry and moves a
 * minimap camera over the player. Start hides the minimap and runs GenerateMap, which can be
 * called again to rebuild the sprites. Update then tracks the player's position, and optionally
 * its heading, every frame.
 */
using UnityEngine;

public class MinimapManager : MonoBehaviour
{
    public static MinimapManager instance;

    public GameObject minimapWallSpritePrefab;
    public GameObject minimapFloorSpritePrefab;
    public GameObject minimapCameraGo;

    private GameObject playerGo;

    void Awake()
    {
        // A second copy destroys its own GameObject and returns before it looks up the player.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        playerGo = GameObject.Find("PlayerPrefab");
    }

    // Start is called before the first frame update
    void Start()
    {
        GuiManager.instance.MinimapHide();

        GenerateMap();
    }

    public void GenerateMap()
    {
        var mapSpritesList = GameObject.FindGameObjectsWithTag("MinimapSprite");
        foreach (var mapSprite in mapSpritesList)
        {
            // Sprites whose name contains "Force" survive a rebuild; Destroy takes effect at the
            // end of the frame.
            if (mapSprite.name.Contains("Force") == false)
            {
                Destroy(mapSprite);
            }
        }
        
        var levelObjectList = GameObject.FindGameObjectsWithTag("wall");
        foreach (var levelPart in levelObjectList)
        {
            if (levelPart.name.Contains("Column")) continue;
            if (levelPart.name.Contains("HideOnMinimap")) continue;
            
            // The "Floor" test runs first, so a name containing both "Floor" and "Wall" gets the
            // floor sprite; new sprites are parented to the level part and follow it.
            if (levelPart.name.Contains("Floor"))
            {
                Instantiate(minimapFloorSpritePrefab, levelPart.transform);
            }
            else if (levelPart.name.Contains("Wall"))
            {
                Instantiate(minimapWallSpritePrefab, levelPart.transform);
            }
        }

        if (GuiManager.instance.IsMinimapAvailable() == false)
        {
            GuiManager.instance.MinimapHide();
        }
    }

    void Update()
    {
        minimapCameraGo.transform.position = new Vector3(playerGo.transform.position.x, minimapCameraGo.transform.position.y, playerGo.transform.position.z);

        if (GuiManager.instance.isMinimapRotationTurnedOn)
        {
            minimapCameraGo.transform.rotation = Quaternion.Euler(minimapCameraGo.transform.eulerAngles.x, playerGo.transform.eulerAngles.y, minimapCameraGo.transform.eulerAngles.z);
        }
        else
        {
            minimapCameraGo.transform.rotation = Quaternion.Euler(90, 0, 0);    
        }
    }
}
