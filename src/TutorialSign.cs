/*
 * Shows a tutorial message in a background overlay when this sign is clicked within range, logging
 * analytics for each accepted click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class TutorialSign : MonoBehaviour {
    GameManager gameManager;
    public string tutorialText;

    private void Awake() {
        // Finds the manager once by object name, and every click check below relies on it.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnMouseUpAsButton() {
        if (gameManager.IsPointerOverUIObject()) {
            return;
        }
        // Ignores clicks when the sign is more than 8 units from the playerPrefab object.
        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 8) {
            return;
        }
        if (gameObject.name == "Level2DoorTutorial") {
            Analytics.CustomEvent("DoorTutorialSignClick");
        }
        Analytics.CustomEvent("TutorialSignClick", new Dictionary<string, object> { { "signName", gameObject.name } });
        AudioManager.instance.DecorativeElelmentClick();
        // Without a translation, the raw tutorialText is shown as is.
        if (I2.Loc.LocalizationManager.TryGetTranslation(tutorialText, out string translation) && translation != null) {
            gameManager.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation(tutorialText));
        } else {
            gameManager.ShowOverlayInfoWithBg(tutorialText);
        }
    }

}
