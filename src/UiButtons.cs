/*
 * Binds each UI button to a game action chosen by its GameObject name. Awake caches the
 * GameManager, the player's GridMovement and the Button. Start then adds the click listener whose
 * name matches, so renaming an object in the scene silently unbinds it. Forward and Back are not
 * click buttons: pointer down and up set _pressed, and Update calls the movement method every
 * frame while it stays set. The other handlers open or close panels and tabs, open store or mail
 * links, share text, or log analytics events.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Only the branches matching gameObject.name do anything, so an object with an unlisted name gets
/// no behaviour.
/// </summary>
public class UiButtons : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  GameManager gameManager;
  Button button;
  GridMovement gridMovement;

  /// <summary>
  /// True only between pointer down and pointer up on Forward or Back, and cleared whenever a level
  /// change is in progress.
  /// </summary>
  public bool _pressed;


  // Controls
  void Awake() {
    gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    gridMovement = GameObject.Find("PlayerPrefab").GetComponent<GridMovement>();
    button = GetComponent<Button>();
    // Drops runtime listeners before Start adds the name-matched one. Awake runs before Start, so
    // the new listener is not removed.
    button.onClick.RemoveAllListeners();
    _pressed = false;
  }

  public void OnPointerDown(PointerEventData eventData) {
    // Only the two hold-to-move buttons track press state; the others react through onClick
    // instead.
    if (gameObject.name == "Forward" || gameObject.name == "Back") {
      _pressed = true;
    }
  }

  public void OnPointerUp(PointerEventData eventData) {
    if (gameObject.name == "Forward" || gameObject.name == "Back") {
      _pressed = false;
    }
  }

  void Update() {
    // Clearing the hold here stops movement during a level change, and it resumes only after a
    // fresh press.
    if (gameManager.isLevelChangingInProgress) {
      _pressed = false;
    }

    // Called once per frame while held, so how fast steps happen depends on how GridMovement
    // handles repeated ButtonForward and ButtonBack calls.
    if (gameObject.name == "Forward" && _pressed) {
      gridMovement.ButtonForward();
    }

    if (gameObject.name == "Back" && _pressed) {
      gridMovement.ButtonBack();
    }
  }


  //UI elements.
  public void Start() {
    // Names are compared exactly. Because the names differ, at most one branch adds a listener for
    // this object.
    if (gameObject.name == "TurnLeft") {
      button.onClick.AddListener(delegate {
        gridMovement.ButtonLeft();
      });
    }

    if (gameObject.name == "TurnRight") {
      button.onClick.AddListener(delegate {
        gridMovement.ButtonRight();
      });
    }

    if (gameObject.name == "Left") {
      button.onClick.AddListener(delegate {
        gridMovement.ButtonStepLeft();
      });
    }

    if (gameObject.name == "Right") {
      button.onClick.AddListener(delegate {
        gridMovement.ButtonStepRight();
      });
    }

    if (gameObject.name == "LookDown") {
      button.onClick.AddListener(delegate {
        gridMovement.LookDownToggle();
      });
    }

    if (gameObject.name == "ButtonQuest") {
      button.onClick.AddListener(delegate {
        gameManager.OpenQuestPanel("");
      });
    }

    if (gameObject.name == "ButtonSkills") {
      button.onClick.AddListener(delegate {
        gameManager.OpenAbilitiesPanel();
      });
    }

    if (gameObject.name == "CloseAbilitiesPanelButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseAbilitiesPanel();
      });
    }

    if (gameObject.name == "ChatWindowCloseGo") {
      button.onClick.AddListener(delegate {
        gameManager.ToggleChatWindow();
      });
    }

    if (gameObject.name == "MapsTabOverlayPanelClose") {
      button.onClick.AddListener(delegate {
        gameManager.CloseGameMapOverlay();
      });
    }

    if (gameObject.name == "ButtonInventory") {
      button.onClick.AddListener(delegate {
        gameManager.OpenInventoryPanel();
      });
    }

    if (gameObject.name == "CloseInventoryButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseInventoryPanel();
      });
    }

    // The portrait disc and ButtonInventory both open the inventory panel.
    if (gameObject.name == "HeroPortraitDisc") {
      button.onClick.AddListener(delegate {
        gameManager.OpenInventoryPanel();
      });
    }

    // Hides the floating text and closes the settings panel before opening the main menu.
    if (gameObject.name == "ButtonMenu") {
      button.onClick.AddListener(delegate {
        if (GameManager.instance.leftPlayerManager.IsDead()) {
          GameManager.instance.rightPlayerManager.IsDead();
        }
        FloatingTextManager.instance.Hide();
        gameManager.CloseSettingsPanel();
        gameManager.OpenMainMenuPanel();
      });
    }

    // Passes "scrolls" to OpenQuestPanel, where ButtonQuest passes an empty string.
    if (gameObject.name == "ResurrectAfterGameOver") {
      button.onClick.AddListener(delegate {
        gameManager.OpenQuestPanel("scrolls");
      });
    }

    if (gameObject.name == "RespawnAtBlacksmith") {
      button.onClick.AddListener(delegate {
        gameManager.RespawnAtBlacksmith();
      });
    }

    if (gameObject.name == "SaveGame") {
      button.onClick.AddListener(delegate {
        gameManager.SaveAndExit();
      });
    }

    if (gameObject.name == "ResumeGame") {
      button.onClick.AddListener(delegate {
        gameManager.CloseMainMenuPanel();
      });
    }

    if (gameObject.name == "CloseNpcPanelButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseNpcPanel();
      });
    }

    if (gameObject.name == "CloseTeleportPanelButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseTeleportPanel();
      });
    }

    if (gameObject.name == "SettingsButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenSettingsPanel();
      });
    }

    if (gameObject.name == "CloseSettingsButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseSettingsPanel();
      });
    }

    if (gameObject.name == "CloseQuestPanelButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseQuestPanel();
      });
    }

    if (gameObject.name == "ScrollsTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenScrollsTab();
      });
    }

    if (gameObject.name == "IapTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenIapTab();
      });
    }

    if (gameObject.name == "DailyDungeonsTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenDailyDungeonsTab();
      });
    }

    if (gameObject.name == "ProceduralDungeonsTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenProceduralDungeonsTab();
      });
    }

    if (gameObject.name == "NotesTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenNotesTab();
      });
    }

    if (gameObject.name == "MapsTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenMapsTab();
      });
    }

    if (gameObject.name == "ArtifactsTabButton") {
      button.onClick.AddListener(delegate {
        gameManager.OpenArtifactsTab();
      });
    }

    if (gameObject.name == "OverlayInfoWithBgCloseButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseOverlayInfoWithBg();
      });
    }

    if (gameObject.name == "BetaEndOverlayCloseButton") {
      button.onClick.AddListener(delegate {
        gameManager.CloseBetaEndPopup();
      });
    }

    // Logs an analytics event, then opens a donation page through Application.OpenURL.
    if (gameObject.name == "BetaEndOverlayVisitIndiegogo") {
      button.onClick.AddListener(delegate {
        Analytics.CustomEvent("OpenPaypalDonationUrlFromBetaEndPopup");
        Application.OpenURL("https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=YOUR_PAYPAL_BUSINESS_ID&item_name=Moonshades+game+donation&currency_code=USD&source=game");
      });
    }

    if (gameObject.name == "BetaEndOverlayShare") {
      button.onClick.AddListener(delegate {
        Analytics.CustomEvent("ShareButtonPress");
        // The Windows editor follows the Android branch. Platforms other than Android, the Windows
        // editor and iPhone do nothing on click.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
          new NativeShare()
              .SetSubject("Moonshades: a dungeon crawler RPG")
              .SetText("Moonshades is a dungeon crawler role-playing game to restore the immersive atmosphere and experience of the old-school RPG's. https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID")
              .Share();
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
          new NativeShare()
              .SetSubject("Moonshades: a dungeon crawler RPG")
              .SetText("Moonshades is a dungeon crawler role-playing game to restore the immersive atmosphere and experience of the old-school RPG's. https://apps.apple.com/app/idYOUR_APPLE_APP_ID")
              .Share();
        }
      });
    }

    // Opens the store page for the current platform, using the same platform split as the share
    // button.
    if (gameObject.name == "BetaEndOverlayRate") {
      button.onClick.AddListener(delegate {
        Analytics.CustomEvent("BetaEndOverlayRate");
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor) {
          Application.OpenURL("https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID");
        } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
          Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APPLE_APP_ID");
        }
      });
    }

    // The NPC talk buttons and the ability avatar buttons play the common click sound before
    // acting; the other handlers here play none.
    if (gameObject.name == "NpcTalkPanelNextButton") {
      button.onClick.AddListener(delegate {
        gameManager.audioManager.UiCommonClick();
        gameManager.NpcTalkPanelNextRow();
      });
    }

    if (gameObject.name == "NpcTalkPanelClose") {
      button.onClick.AddListener(delegate {
        gameManager.audioManager.UiCommonClick();
        gameManager.CloseNpcTalkPanel();
      });
    }

    if (gameObject.name == "NpcTalkPanelTradeButton") {
      button.onClick.AddListener(delegate {
        gameManager.audioManager.UiCommonClick();
        gameManager.OpenNpcPanel();
      });
    }

    // Passes "left" or "right" to RefreshAbilityPanel, matching the avatar button that was
    // pressed.
    if (gameObject.name == "AbilityPanelLeftAvatarButton") {
      button.onClick.AddListener(delegate {
        gameManager.audioManager.UiCommonClick();
        gameManager.RefreshAbilityPanel("left");
      });
    }

    if (gameObject.name == "AbilityPanelRightAvatarButton") {
      button.onClick.AddListener(delegate {
        gameManager.audioManager.UiCommonClick();
        gameManager.RefreshAbilityPanel("right");
      });
    }

    if (gameObject.name == "OpenNpcUpgradePanel") {
      button.onClick.AddListener(delegate {
        gameManager.OpenNpcUpgradePanel();
      });
    }

    if (gameObject.name == "UnstuckButton") {
      button.onClick.AddListener(delegate {
        gameManager.Unstuck();
      });
    }

    if (gameObject.name == "FixNetherChamberKey") {
      button.onClick.AddListener(delegate {
        gameManager.FixNetherChamberKey();
      });
    }

    if (gameObject.name == "BugReport") {
      button.onClick.AddListener(delegate {
        // Builds a mail link whose subject is Bugreport, then "(v", the version, the postfix, a
        // space and the platform, then ")", with spaces written as %20. For example, version 1.2
        // with ".n" on Android gives "Bugreport%20(v1.2.n%20Android)".
        Application.OpenURL("mailto:support@game.example?subject=Bugreport%20(v" + Application.version + GetEmailSubjectPostfix() + "%20" + Application.platform + ")");
      });
    }
  }

  /// <summary>
  /// Returns ".i" when numberOfSlots plus numberOfSlotsForStorage exceeds 50 or gemAmount exceeds
  /// 100, and ".n" otherwise. For example, 40 + 12 = 52 slots gives ".i", while 40 + 10 = 50 slots
  /// with 100 gems gives ".n", because both tests are strict.
  /// </summary>
  private string GetEmailSubjectPostfix() {
    SaveFilePermanent saveFilePermanent = SaveManager.GetCurrentPermanentSaveFile();
    string emailSubjectPostfix = ".n";
    if (saveFilePermanent.numberOfSlots + saveFilePermanent.numberOfSlotsForStorage > 50 || saveFilePermanent.gemAmount > 100) {
      emailSubjectPostfix = ".i";
    }

    return emailSubjectPostfix;
  }
}
