/*
 * Drives one side quest entry in a list. Init stores the quest, sets the label and whether the
 * button can be clicked, then shows the status icon. UpdateState shows at most one of four status
 * objects. Select forwards the click to the side quest manager UI. Init must run before Select or
 * UpdateState, since both read the stored quest.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class SideQuestButtonUi : MonoBehaviour {
  public SideQuest sideQuest;
  public TextMeshProUGUI buttonText;
  public GameObject completedImageGo;
  public GameObject notStartedImageGo;
  public GameObject inPogressImageGo;
  public GameObject goalsReachedGo;

  public void Init(SideQuest _sideQuest) {
    sideQuest = _sideQuest;

    // Selectable quests show their localized name. Otherwise the button is disabled, and the text
    // reads Locked when the level requirement is met, or names the level, e.g. requiredLevel 12
    // gives "Requires level 12".
    if (sideQuest.IsSelectable()) {
      buttonText.text = sideQuest.GetLocalizedName();
      gameObject.GetComponent<Button>().interactable = true;
    } else {
      if (sideQuest.IsLevelRequirementMet()) {
        buttonText.text = "Locked";
        gameObject.GetComponent<Button>().interactable = false;
      } else {
        buttonText.text = "Requires level " + sideQuest.requiredLevel;
        gameObject.GetComponent<Button>().interactable = false;
      }
    }

    UpdateState();
  }


  public void Select() {
    SideQuestManagerUi.instance.SelectQuest(sideQuest);
  }


  public void UpdateState() {
    // Checks run in order: not started, then completed, then goals reached, else in progress.
    // Non-selectable quests hide all four objects.
    if (sideQuest.IsSelectable()) {
      if (!sideQuest.isStarted) {
        goalsReachedGo.SetActive(false);
        completedImageGo.SetActive(false);
        notStartedImageGo.SetActive(true);
        inPogressImageGo.SetActive(false);
      } else {
        if (sideQuest.isCompleted) {
          goalsReachedGo.SetActive(false);
          completedImageGo.SetActive(true);
          notStartedImageGo.SetActive(false);
          inPogressImageGo.SetActive(false);
        } else {
          if (sideQuest.isGoalsReached()) {
            goalsReachedGo.SetActive(true);
            completedImageGo.SetActive(false);
            notStartedImageGo.SetActive(false);
            inPogressImageGo.SetActive(false);
          } else {
            goalsReachedGo.SetActive(false);
            completedImageGo.SetActive(false);
            notStartedImageGo.SetActive(false);
            inPogressImageGo.SetActive(true);
          }
        }
      }
    } else {
      goalsReachedGo.SetActive(false);
      completedImageGo.SetActive(false);
      notStartedImageGo.SetActive(false);
      inPogressImageGo.SetActive(false);
    }
  }
}
