/*
 * Builds a simple map of visited positions. DrawCurrentPosition records each new x/z position
 * once, casting rays forward, back, left and right to flag the sides where a collider tagged
 * "wall" lies within reach. GetMap then spawns a UI marker under the "MapBg" object for every
 * recorded cell. The two methods share only the map list, so GetMap shows whatever cells were
 * recorded before it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMaker
{
    /// <summary>
    /// Cells in the order they were first recorded; DrawCurrentPosition keeps each x/z pair unique.
    /// </summary>
    private List<MapElement> map = new List<MapElement>();

    /// <summary>
    /// Reach, in world units, of each of the four wall-detection rays.
    /// </summary>
    private float rayLength = 5;

    public void GetMap()
    {
        GameObject container = GameObject.Find("MapBg");
        for(int i = 0; i < map.Count; i++)
        {
            GameObject mapElement = Object.Instantiate(Resources.Load("MapElement"), Vector3.zero, Quaternion.identity) as GameObject;
            mapElement.transform.SetParent(container.transform);
            mapElement.transform.localScale = new Vector2(1, 1);
            // Cell x and z become UI x and y scaled by 3, so a cell at x=2, z=-4 lands at (6,
            // -12); y and the wall flags don't affect placement.
            mapElement.GetComponent<RectTransform>().anchoredPosition = new Vector2(map[i].x * 3, map[i].z * 3);

            Debug.Log("x:"+map[i].x + " z:" + map[i].z + " "+map[i].frontWall.ToString() + map[i].backWall.ToString() + map[i].leftWall.ToString() + map[i].rightWall.ToString());
        }
    }

    public void DrawCurrentPosition(Vector3 position)
    {
        // Floats are compared exactly, so x=2 and x=2.0001 count as separate cells.
        MapElement exists = map.Find(element => element.x == position.x && element.z == position.z);

        if (exists != null)
        {
            Debug.Log("exists at: x:"+position.x + " z:" + position.z);
            return;
        }
        
        MapElement currentPosition = new MapElement();
        currentPosition.x = position.x;
        currentPosition.z = position.z;
        
        // RaycastAll returns every collider along the ray, not just the nearest, so a wall still
        // sets the flag when another collider lies in front of it; tags other than "wall" set
        // nothing.
        RaycastHit[] hitFront = Physics.RaycastAll(position, Vector3.forward, rayLength);
        foreach (var hit in hitFront)
        {
            Debug.Log("Raycast hitted to: " + hit.collider.tag);
            if (hit.collider.tag == "wall")
            {
                currentPosition.frontWall = true;
            } else if (hit.collider.tag == "changeLevel")
            {

            } else if (hit.collider.tag == "door")
            {
                
            } else if (hit.collider.tag == "teleport")
            {
                
            }
        }
        RaycastHit[] hitBack = Physics.RaycastAll(position, Vector3.back, rayLength);
        foreach (var hit in hitBack)
        {
            if (hit.collider.tag == "wall")
            {
                currentPosition.backWall = true;
            } else if (hit.collider.tag == "changeLevel")
            {

            } else if (hit.collider.tag == "door")
            {
                
            } else if (hit.collider.tag == "teleport")
            {
                
            }
        }
        RaycastHit[] hitLeft = Physics.RaycastAll(position, Vector3.left, rayLength);
        foreach (var hit in hitLeft)
        {
            if (hit.collider.tag == "wall")
            {
                currentPosition.leftWall = true;
            } else if (hit.collider.tag == "changeLevel")
            {

            } else if (hit.collider.tag == "door")
            {
                
            } else if (hit.collider.tag == "teleport")
            {
                
            }
        }
        RaycastHit[] hitRight = Physics.RaycastAll(position, Vector3.right, rayLength);
        foreach (var hit in hitRight)
        {
            if (hit.collider.tag == "wall")
            {
                currentPosition.rightWall = true;
            } else if (hit.collider.tag == "changeLevel")
            {

            } else if (hit.collider.tag == "door")
            {
                
            } else if (hit.collider.tag == "teleport")
            {
                
            }
        }
        
        map.Add(currentPosition);
    }
}
