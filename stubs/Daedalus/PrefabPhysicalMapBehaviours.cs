// Stand-in for the Daedalus dungeon generator's prefab map components: the prefabs and sizes each physical map builds with.

using UnityEngine;

public class Prefabs2DPhysicalMapBehaviour : PhysicalMapBehaviour
{
    public float tileSize = 1.0f;

    public GameObject corridorFloorPrefab;
    public GameObject corridorWallPrefab;
    public GameObject roomFloorPrefab;
    public GameObject roomWallPrefab;
    public GameObject doorPrefab;
    public GameObject rockPrefab;

    public GameObject GetPrefab(VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation)
    {
        return CellPrefabs.Pick(cell_type, corridorFloorPrefab, corridorWallPrefab, roomFloorPrefab, roomWallPrefab, doorPrefab, rockPrefab);
    }

    public override bool CheckDefaults()
    {
        return CellPrefabs.AllSet(this, corridorFloorPrefab, corridorWallPrefab, roomFloorPrefab, roomWallPrefab, doorPrefab, rockPrefab);
    }

    public override PhysicalMap Generate(VirtualMap[] maps, GeneratorBehaviour generator, MapInterpreter interpreter)
    {
        return PhysicalMap<Prefabs2DPhysicalMapBehaviour>.Create<Prefabs2DPhysicalMap>(this, maps, generator, interpreter);
    }
}

/// <summary>
/// The same prefabs as the 2D map, stacked in storeys.
/// </summary>
public class PrefabSectionsPhysicalMapBehaviour : Prefabs2DPhysicalMapBehaviour
{
    public float wallHeight = 1.0f;
    public float storeySeparationHeight = 0.0f;

    public override PhysicalMap Generate(VirtualMap[] maps, GeneratorBehaviour generator, MapInterpreter interpreter)
    {
        return PhysicalMap<PrefabSectionsPhysicalMapBehaviour>.Create<PrefabSectionsPhysicalMap>(this, maps, generator, interpreter);
    }
}

/// <summary>
/// Each cell type has its prefabs in North, East, South, West order; a list of one prefab serves
/// every orientation, and None takes the first.
/// </summary>
public class PrefabOrientedSectionsPhysicalMapBehaviour : PhysicalMapBehaviour
{
    public float tileSize = 1.0f;
    public float wallHeight = 1.0f;
    public float storeySeparationHeight = 0.0f;

    public GameObjectListContainer corridorFloorPrefabs = new GameObjectListContainer();
    public GameObjectListContainer corridorWallPrefabs = new GameObjectListContainer();
    public GameObjectListContainer roomFloorPrefabs = new GameObjectListContainer();
    public GameObjectListContainer roomWallPrefabs = new GameObjectListContainer();
    public GameObjectListContainer doorPrefabs = new GameObjectListContainer();
    public GameObjectListContainer rockPrefabs = new GameObjectListContainer();

    public GameObject GetPrefab(VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation)
    {
        GameObjectListContainer prefabs = CellPrefabs.Pick(cell_type, corridorFloorPrefabs, corridorWallPrefabs, roomFloorPrefabs, roomWallPrefabs, doorPrefabs, rockPrefabs);
        int index = orientation == VirtualMap.DirectionType.None ? 0 : (int)orientation - 1;
        if (index >= prefabs._inner_list.Count)
        {
            index = 0;
        }
        return prefabs._inner_list[index];
    }

    public override bool CheckDefaults()
    {
        GameObjectListContainer[] all = { corridorFloorPrefabs, corridorWallPrefabs, roomFloorPrefabs, roomWallPrefabs, doorPrefabs, rockPrefabs };
        foreach (GameObjectListContainer prefabs in all)
        {
            if (prefabs == null || prefabs._inner_list.Count == 0)
            {
                Debug.LogError(name + ": every cell type needs at least one prefab");
                return false;
            }
            if (!CellPrefabs.AllSet(this, prefabs._inner_list.ToArray()))
            {
                return false;
            }
        }
        return true;
    }

    public override PhysicalMap Generate(VirtualMap[] maps, GeneratorBehaviour generator, MapInterpreter interpreter)
    {
        return PhysicalMap<PrefabOrientedSectionsPhysicalMapBehaviour>.Create<PrefabOrientedSectionsPhysicalMap>(this, maps, generator, interpreter);
    }
}

internal static class CellPrefabs
{
    public static T Pick<T>(VirtualCell.CellType cell_type, T corridorFloor, T corridorWall, T roomFloor, T roomWall, T door, T rock)
    {
        switch (cell_type)
        {
            case VirtualCell.CellType.CorridorFloor: return corridorFloor;
            case VirtualCell.CellType.CorridorWall: return corridorWall;
            case VirtualCell.CellType.RoomFloor: return roomFloor;
            case VirtualCell.CellType.RoomWall: return roomWall;
            case VirtualCell.CellType.Door: return door;
            default: return rock;
        }
    }

    public static bool AllSet(PhysicalMapBehaviour owner, params GameObject[] prefabs)
    {
        foreach (GameObject prefab in prefabs)
        {
            if (prefab == null)
            {
                Debug.LogError(owner.name + ": a cell prefab is missing");
                return false;
            }
        }
        return true;
    }
}
