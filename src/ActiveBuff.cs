/*
 * Holds a buff's owning side, creation time and skill.
 */
using UnityEngine;

public class ActiveBuff : MonoBehaviour
{
    public string playerPosition;
    public float createdAt;
    public Skill skill;

}
