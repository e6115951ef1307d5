/*
 * Acts as a drop target for one skill slot of one side. When a learned skill is dropped from the
 * shared SkillDragElement, it plays a sound and asks GameManager to put that skill in this slot.
 * SetAbility shows or hides the slot's icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AbilityDropzone :  MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    protected GameManager gameManager;
    private GameObject skillDragElementGameObject;
    private SkillDragElement skillDragElement;

    public int slotPosition;
    public string playerPosition;

    /// <summary>
    /// Both objects are looked up by name, so the scene must contain objects named GameManager and
    /// SkillDragElement, or this throws on start.
    /// </summary>
    private void Awake()
    {
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        this.skillDragElementGameObject = GameObject.Find("SkillDragElement");
        this.skillDragElement = this.skillDragElementGameObject.GetComponent<SkillDragElement>();
    }

    /// <summary>
    /// A null skill hides the child named Image; otherwise its sprite comes from the shared skills
    /// atlas by the skill's image key.
    /// </summary>
    public void SetAbility(Skill skill)
    {
        if (skill == null)
        {
            this.transform.Find("Image").gameObject.SetActive(false);
        }
        else
        {
            this.transform.Find("Image").gameObject.SetActive(true);
            this.transform.Find("Image").GetComponent<Image>().sprite = GameManager.instance.skillsAtlas.GetSprite(skill.image);
        }

    }

    public void OnDrop(PointerEventData eventData)
    {

        // A skillId of 0 means no skill is being dragged. Any playerPosition other than left is
        // checked against the right player.
        if (this.skillDragElement.skillId == 0) return;
        
        if (this.playerPosition == "left")
        {
            bool isAbilityLearned = this.gameManager.leftPlayerManager.IsAbilityLearned(this.skillDragElement.skillId);
            if (!isAbilityLearned) return;
        }
        else
        {
            bool isAbilityLearned = this.gameManager.rightPlayerManager.IsAbilityLearned(this.skillDragElement.skillId);
            if (!isAbilityLearned) return;
        }

        this.gameManager.audioManager.UiSkillPositionChange();
        this.gameManager.ReplaceSkillAtSlot(this.skillDragElement.skillId, this.slotPosition, this.playerPosition);
    }



    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }
}
