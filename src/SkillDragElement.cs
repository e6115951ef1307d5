/*
 * Holds the id of the skill being dragged, where 0 means none.
 */
using UnityEngine;

public class SkillDragElement : MonoBehaviour
{
    public int skillId;
}
