// Stand-in for the Daedalus dungeon generator's small shared types: plane orientation, BSP split, choices, generator component, object lists.

using System.Collections.Generic;
using UnityEngine;

public enum MapPlaneOrientation
{
    XY,
    XZ,
    YZ
}

public enum BSPSplitDirection
{
    Horizontal,
    Vertical
}

[System.Serializable]
public class GenericChoice<T>
{
}

public class GeneratorBehaviour : MonoBehaviour
{
}

[System.Serializable]
public class GameObjectListContainer
{
    public List<GameObject> _inner_list = new List<GameObject>();

    public void Add(GameObject go)
    {
        _inner_list.Add(go);
    }
}
