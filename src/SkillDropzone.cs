/*
 * Accepts a dragged skill onto an attack slot. It reads the id from the shared drag element and
 * checks the skill's required level against the slot player's level. It then either shows a
 * warning or asks the game manager to put the skill in that slot.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillDropzone : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject skillDragElementGameObject;
    private SkillDragElement skillDragElement;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        skillDragElementGameObject = GameObject.Find("SkillDragElement");
        skillDragElement = skillDragElementGameObject.GetComponent<SkillDragElement>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        // An id of 0 means nothing is being dragged.
        if (skillDragElement.skillId == 0)
        {
            return;
        }
        Skill skill = gameManager.skillManager.GetSkillById(skillDragElement.skillId);
        int level = 0;

        // Needs an AttackButton on the same object, which supplies the slot's side and position.
        if (gameObject.GetComponent<AttackButton>().playerPosition == "left")
        {
            level = gameManager.leftPlayerManager.stat.level;
        }
        else
        {
            level = gameManager.rightPlayerManager.stat.level;
        }

        // An equal level passes: required level 5 is allowed at player level 5.
        if (skill.requiredLevel > level)
        {
            gameManager.ShowOverlayInfoText("Your level is not high enough to use this skill!", 2.5f);
        }
        else
        {
            gameManager.audioManager.UiSkillPositionChange();
            gameManager.ReplaceSkillAtSlot(skillDragElement.skillId, gameObject.GetComponent<AttackButton>().slotPosition,
                gameObject.GetComponent<AttackButton>().playerPosition);
        }

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
