/*
 * One recorded map cell: its position, four wall-side flags and a level-change flag.
 */
using UnityEngine;

public class MapElement
{
    public float x;
    public float y;
    public float z;

    public bool frontWall;
    public bool backWall;
    public bool leftWall;
    public bool rightWall;

    public bool isLevelChange;
}
