/*
 * Button that asks the GameManager to teleport to levelId when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeleportElementUIButton : MonoBehaviour {

    private Button button;
    private GameManager gameManager;
    public string levelId;

    void Awake() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        button = this.GetComponent<Button>();
    }

    public void Start() {
        // The listener reads levelId at click time, so later changes to it take effect.
        button.onClick.AddListener(() => {
            gameManager.TeleportToLevelButton(levelId);
        });
    }
}
