/*
 * Opens the description for artifactId when this object's Button is clicked; the id is read at
 * click time.
 */
using UnityEngine;
using UnityEngine.UI;


public class ArtifactImage : MonoBehaviour
{

    public int artifactId;

    private GameManager gameManager;
    private Button button;

    void Awake()
    {
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        this.button = GetComponent<Button>();
    }
    public void Start()
    {
        button.onClick.AddListener(() => this.gameManager.ShowArtifactDescription(this.artifactId));
    }


}
