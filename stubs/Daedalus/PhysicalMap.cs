// Stand-in for the Daedalus dungeon generator's PhysicalMap: builds game objects for the cells of the virtual maps.

using UnityEngine;

public abstract class PhysicalMap
{
    protected VirtualMap[] virtualMaps;
    protected MapInterpreter interpreter;
    protected GeneratorBehaviour generator;

    private GameObject root;

    public abstract void CreateObject(VirtualMap map, MetricLocation l, VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation);

    public abstract Vector3 GetStartPosition();

    public abstract Vector3 GetEndPosition();

    /// <summary>
    /// The first floor cell of the first map.
    /// </summary>
    protected CellLocation GetStartLocation()
    {
        return FindFloor(virtualMaps[0], false);
    }

    /// <summary>
    /// The last floor cell of the last map.
    /// </summary>
    protected CellLocation GetEndLocation()
    {
        return FindFloor(virtualMaps[virtualMaps.Length - 1], true);
    }

    protected Vector3 GetWorldPosition(CellLocation l, int storey)
    {
        return interpreter.GetWorldPosition(l, storey);
    }

    /// <summary>
    /// Puts the piece under the storey's object of the map root; doors go under that storey's
    /// "Doors" child.
    /// </summary>
    protected void AddToMapGameObject(VirtualCell.CellType cell_type, GameObject go, bool isDoor, int storey)
    {
        if (root == null)
        {
            root = new GameObject("Map");
        }

        string storeyName = "Storey " + storey;
        Transform storeyTransform = root.transform.Find(storeyName);
        if (storeyTransform == null)
        {
            storeyTransform = new GameObject(storeyName).transform;
            storeyTransform.SetParent(root.transform);
        }

        Transform parent = storeyTransform;
        if (isDoor)
        {
            parent = storeyTransform.Find("Doors");
            if (parent == null)
            {
                parent = new GameObject("Doors").transform;
                parent.SetParent(storeyTransform);
            }
        }
        go.transform.SetParent(parent);
    }

    internal void Initialise(VirtualMap[] maps, MapInterpreter interpreter, GeneratorBehaviour generator)
    {
        virtualMaps = maps;
        this.interpreter = interpreter;
        this.generator = generator;
    }

    /// <summary>
    /// Creates one object for every cell of every map, the map index being the storey.
    /// </summary>
    internal void Build()
    {
        for (int storey = 0; storey < virtualMaps.Length; storey++)
        {
            VirtualMap map = virtualMaps[storey];
            for (int x = 0; x < map.Width; x++)
            {
                for (int y = 0; y < map.Height; y++)
                {
                    CellLocation l = new CellLocation(x, y);
                    VirtualCell cell = map.GetCell(l);
                    CreateObject(map, interpreter.GetWorldLocation(l, storey), cell.type, cell.orientation);
                }
            }
        }
    }

    private static CellLocation FindFloor(VirtualMap map, bool fromEnd)
    {
        int count = map.floorCells.Count;
        for (int i = 0; i < count; i++)
        {
            CellLocation l = map.floorCells[fromEnd ? count - 1 - i : i];
            if (map.IsFloor(l))
            {
                return l;
            }
        }
        return new CellLocation(-1, -1);
    }
}

public abstract class PhysicalMap<T> : PhysicalMap where T : PhysicalMapBehaviour
{
    protected T behaviour;

    /// <summary>
    /// Makes the physical map of a behaviour and builds its objects; null when the behaviour's
    /// prefabs are not all set.
    /// </summary>
    internal static TMap Create<TMap>(T behaviour, VirtualMap[] maps, GeneratorBehaviour generator, MapInterpreter interpreter) where TMap : PhysicalMap<T>, new()
    {
        if (!behaviour.CheckDefaults())
        {
            return null;
        }
        TMap physicalMap = new TMap();
        physicalMap.behaviour = behaviour;
        physicalMap.Initialise(maps, interpreter, generator);
        physicalMap.Build();
        return physicalMap;
    }
}
