/*
 * Singleton controller for the glossary screen. Opening it hides item info, disables the main
 * camera and shows the main panel; closing it re-enables the camera and hides the panel. Each
 * sub-panel opener plays a UI click and hides all four sub-panels first, so only the chosen one is
 * visible.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class GlossaryManagerUi : MonoBehaviour {
    public GameObject mainPanelGo;
    public GameObject tutorialsPanelGo;
    public GameObject hintsPanelGo;
    public GameObject characterPanelGo;

    public GameObject magicForgePanelGo;

    public static GlossaryManagerUi instance;

    // Use this for initialization
    private void Awake() {
        // A second instance destroys its own GameObject and returns, so the panel hide below runs
        // only for the first instance.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        else {
            instance = this;
        }

        mainPanelGo.SetActive(false);
    }

    public void OpenGlossaryPanel() {
        GuiManager.instance.HideItemInfo();
        GameManager.instance.audioManager.UiCommonClick();

        // The main camera stays disabled until CloseGlossaryPanel turns it back on.
        GameManager.instance.mainCamera.enabled = false;

        // Tutorials panel starting position when opening up. Wierd bug.
        mainPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        mainPanelGo.SetActive(true);

        // Records an analytics event each time the glossary opens.
        Analytics.CustomEvent("OpenGlossaryPanel");
    }

    public void CloseGlossaryPanel() {
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.mainCamera.enabled = true;

        mainPanelGo.SetActive(false);
    }

    public void OpenTutorialsPanel() {
        GameManager.instance.audioManager.UiCommonClick();
        HideAllPanel();
        tutorialsPanelGo.SetActive(true);
    }

    public void OpenHintsPanel() {
        GameManager.instance.audioManager.UiCommonClick();
        HideAllPanel();
        hintsPanelGo.SetActive(true);
    }

    public void OpenCharactersPanel() {
        GameManager.instance.audioManager.UiCommonClick();
        HideAllPanel();
        characterPanelGo.SetActive(true);
    }

    public void OpenMagicForgePanel() {
        GameManager.instance.audioManager.UiCommonClick();
        HideAllPanel();
        magicForgePanelGo.SetActive(true);
    }

    private void HideAllPanel() {
        tutorialsPanelGo.SetActive(false);
        hintsPanelGo.SetActive(false);
        characterPanelGo.SetActive(false);
        magicForgePanelGo.SetActive(false);
    }

    /// <summary>
    /// Opens an external web page through the platform's URL handler.
    /// </summary>
    public void OpenVideoPurpleMist() {
        Application.OpenURL("https://www.facebook.com/watch/?v=503159747149740");
    }
}
