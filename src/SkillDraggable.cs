/*
 * Lets a skill icon be dragged onto slots by moving one shared drag image, found by name. That
 * image carries the icon's sprite and skill id while the pointer moves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkillDraggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private GameObject skillDragElement;
    private Image skillDragElementImage;
    private Image skillImage;
    private bool draggable;
    
    /// <summary>
    /// Starts at 1 until SetSkillId is called, and dragging does nothing until SetDraggable(true).
    /// </summary>
    private int skillId = 1;

    public void Awake()
    {
        skillDragElement = GameObject.Find("SkillDragElement");
        skillDragElementImage = skillDragElement.GetComponent<Image>();
        skillDragElementImage.enabled = false;
        this.skillImage = transform.GetComponent<Image>();
    }

    public void SetDraggable(bool draggable)
    {
        this.draggable = draggable;
    }

    public void SetSkillId(int skillId)
    {
        this.skillId = skillId;
    }
    
    public int GetSkillId()
    {
        return skillId;
    }
    
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!draggable) return;
        skillDragElement.SetActive(true);
        skillDragElementImage.enabled = true;
        skillDragElement.transform.position = eventData.position;
        skillDragElementImage.sprite = skillImage.sprite;
        // Turning off raycast blocking lets the pointer reach the dropzone underneath the drag
        // image.
        skillDragElement.GetComponent<CanvasGroup>().blocksRaycasts = false;
        skillDragElement.GetComponent<SkillDragElement>().skillId = skillId;
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if (!draggable) return;
        skillDragElement.transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!draggable) return;
        skillDragElement.GetComponent<CanvasGroup>().blocksRaycasts = true;
        skillDragElementImage.enabled = false;
        // Unity's input module calls OnDrop before OnEndDrag, so the dropzone reads the id before
        // it is reset to 0 here.
        skillDragElement.GetComponent<SkillDragElement>().skillId = 0;
    }
}
