// Stand-in for the Daedalus dungeon generator's VirtualMap: the grid of cells the digging algorithms and rooms carve.

using System.Collections.Generic;

/// <summary>
/// A Width by Height grid. Floor cells sit at odd coordinates (1, 3, ... up to Width - 2 and
/// Height - 2); the cells between them are walls that a corridor opens, and the even-even cells
/// are pillars. Moving to a neighbour is one cell, moving to a target floor cell is two.
/// </summary>
public class VirtualMap
{
    public enum DirectionType
    {
        None,
        North,
        East,
        South,
        West
    }

    public readonly DirectionType[] directions = { DirectionType.North, DirectionType.East, DirectionType.South, DirectionType.West };

    public List<VirtualRoom> rooms = new List<VirtualRoom>();
    public List<CellLocation> floorCells = new List<CellLocation>();

    private readonly VirtualCellGrid cells;
    private readonly bool[,] visited;
    private readonly List<CellLocation> visitedCells = new List<CellLocation>();

    public VirtualMap(int width, int height)
    {
        Width = width;
        Height = height;
        cells = new VirtualCellGrid(width, height);
        visited = new bool[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                bool isFloorSlot = IsFloorSlot(new CellLocation(x, y));
                cells[x, y] = new VirtualCell(isFloorSlot ? VirtualCell.CellType.Rock : VirtualCell.CellType.CorridorWall);
                if (isFloorSlot)
                {
                    floorCells.Add(new CellLocation(x, y));
                }
            }
        }
    }

    public int Width { get; private set; }

    public int Height { get; private set; }

    public bool AllCellsVisited
    {
        get { return visitedCells.Count == floorCells.Count; }
    }

    public VirtualCell GetCell(CellLocation l)
    {
        return cells[l.x, l.y];
    }

    public bool LocationIsOutsideBounds(CellLocation l)
    {
        return l.x < 0 || l.y < 0 || l.x >= Width || l.y >= Height;
    }

    public CellLocation GetNeighbourCellLocation(CellLocation l, DirectionType direction)
    {
        return Step(l, direction, 1);
    }

    public CellLocation GetTargetLocation(CellLocation l, DirectionType direction)
    {
        return Step(l, direction, 2);
    }

    /// <summary>
    /// Marks a floor cell visited and makes it floor (a start, or a cell jumped to).
    /// </summary>
    public void MarkAsVisited(CellLocation l)
    {
        FlagCellAsVisited(l);
        if (!IsFloor(l))
        {
            GetCell(l).type = VirtualCell.CellType.CorridorFloor;
        }
    }

    /// <summary>
    /// Only sets the visited flag; CreateCorridor has already made the cell floor.
    /// </summary>
    public void FlagCellAsVisited(CellLocation l)
    {
        if (!visited[l.x, l.y])
        {
            visited[l.x, l.y] = true;
            visitedCells.Add(l);
        }
    }

    /// <summary>
    /// A random visited cell, other than current, that still has an unvisited neighbour; x = -1
    /// when there is none.
    /// </summary>
    public CellLocation GetRandomVisitedCell(CellLocation current)
    {
        List<CellLocation> candidates = new List<CellLocation>();
        foreach (CellLocation l in visitedCells)
        {
            if (!l.Equals(current) && HasUnvisitedNeighbour(l))
            {
                candidates.Add(l);
            }
        }
        if (candidates.Count == 0)
        {
            return new CellLocation(-1, -1);
        }
        return candidates[DungeonGenerator.Random.Instance.Next(0, candidates.Count - 1)];
    }

    /// <summary>
    /// A random floor cell not visited yet; x = -1 when every cell is visited.
    /// </summary>
    public CellLocation PickRandomUnvisitedLocation()
    {
        List<CellLocation> candidates = new List<CellLocation>();
        foreach (CellLocation l in floorCells)
        {
            if (!visited[l.x, l.y])
            {
                candidates.Add(l);
            }
        }
        if (candidates.Count == 0)
        {
            return new CellLocation(-1, -1);
        }
        return candidates[DungeonGenerator.Random.Instance.Next(0, candidates.Count - 1)];
    }

    /// <summary>
    /// Opens the wall toward the target floor cell in direction (as a door when makeDoor) and
    /// makes the target floor; answers the target. Corridors are one cell wide.
    /// </summary>
    public CellLocation CreateCorridor(CellLocation from, DirectionType direction, int width, bool makeDoor)
    {
        CellLocation wall = GetNeighbourCellLocation(from, direction);
        CellLocation target = GetTargetLocation(from, direction);

        VirtualCell wallCell = GetCell(wall);
        wallCell.type = makeDoor ? VirtualCell.CellType.Door : VirtualCell.CellType.CorridorFloor;
        wallCell.orientation = direction;

        if (!IsFloor(target))
        {
            GetCell(target).type = VirtualCell.CellType.CorridorFloor;
        }
        return target;
    }

    public bool IsFloor(CellLocation l)
    {
        return VirtualCell.IsFloor(GetCell(l).type);
    }

    public bool IsRoomFloor(CellLocation l)
    {
        return GetCell(l).type == VirtualCell.CellType.RoomFloor;
    }

    /// <summary>
    /// True when no side of the cell is open; the map's edge counts as a wall.
    /// </summary>
    public bool IsSurroundedByWalls(CellLocation l)
    {
        foreach (DirectionType direction in directions)
        {
            CellLocation n = GetNeighbourCellLocation(l, direction);
            if (!LocationIsOutsideBounds(n) && !GetCell(n).IsWall())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when a floor cell lies one step away across a wall in any direction.
    /// </summary>
    public bool HasAdjacentFloor(CellLocation l)
    {
        foreach (DirectionType direction in directions)
        {
            CellLocation t = GetTargetLocation(l, direction);
            if (!LocationIsOutsideBounds(t) && IsFloor(t))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Breadth-first search over floor and door cells.
    /// </summary>
    public bool ExistsPathBetweenLocations(CellLocation from, CellLocation to)
    {
        if (LocationIsOutsideBounds(from) || LocationIsOutsideBounds(to) || !GetCell(from).IsWalkable() || !GetCell(to).IsWalkable())
        {
            return false;
        }

        bool[,] seen = new bool[Width, Height];
        Queue<CellLocation> open = new Queue<CellLocation>();
        seen[from.x, from.y] = true;
        open.Enqueue(from);
        while (open.Count > 0)
        {
            CellLocation current = open.Dequeue();
            if (current.Equals(to))
            {
                return true;
            }
            foreach (DirectionType direction in directions)
            {
                CellLocation n = GetNeighbourCellLocation(current, direction);
                if (!LocationIsOutsideBounds(n) && !seen[n.x, n.y] && GetCell(n).IsWalkable())
                {
                    seen[n.x, n.y] = true;
                    open.Enqueue(n);
                }
            }
        }
        return false;
    }

    internal bool IsFloorSlot(CellLocation l)
    {
        return l.x % 2 == 1 && l.y % 2 == 1 && l.x > 0 && l.y > 0 && l.x <= Width - 2 && l.y <= Height - 2;
    }

    internal bool IsVisited(CellLocation l)
    {
        return visited[l.x, l.y];
    }

    private bool HasUnvisitedNeighbour(CellLocation l)
    {
        foreach (DirectionType direction in directions)
        {
            CellLocation t = GetTargetLocation(l, direction);
            if (IsFloorSlot(t) && !visited[t.x, t.y])
            {
                return true;
            }
        }
        return false;
    }

    private static CellLocation Step(CellLocation l, DirectionType direction, int distance)
    {
        switch (direction)
        {
            case DirectionType.North: return new CellLocation(l.x, l.y + distance);
            case DirectionType.East: return new CellLocation(l.x + distance, l.y);
            case DirectionType.South: return new CellLocation(l.x, l.y - distance);
            case DirectionType.West: return new CellLocation(l.x - distance, l.y);
            default: return l;
        }
    }
}
