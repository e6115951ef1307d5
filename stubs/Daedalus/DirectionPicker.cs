// Stand-in for the Daedalus dungeon generator's DirectionPicker: picks where a digging algorithm goes next.

using System.Collections.Generic;

/// <summary>
/// Picks a random direction toward an unvisited floor cell, or None when there is none. The last
/// direction is kept with a chance of directionChangeModifier percent when it is still open, so a
/// higher modifier gives longer straight corridors.
/// </summary>
public class DirectionPicker
{
    private readonly int directionChangeModifier;
    private readonly VirtualMap.DirectionType lastDirection;

    public DirectionPicker(VirtualMap map, CellLocation location, int directionChangeModifier, VirtualMap.DirectionType lastDirection)
    {
        this.directionChangeModifier = directionChangeModifier;
        this.lastDirection = lastDirection;
    }

    public VirtualMap.DirectionType GetNextDirection(VirtualMap map, CellLocation location)
    {
        List<VirtualMap.DirectionType> open = new List<VirtualMap.DirectionType>();
        foreach (VirtualMap.DirectionType direction in map.directions)
        {
            CellLocation target = map.GetTargetLocation(location, direction);
            if (map.IsFloorSlot(target) && !map.IsVisited(target))
            {
                open.Add(direction);
            }
        }

        if (open.Count == 0)
        {
            return VirtualMap.DirectionType.None;
        }
        if (open.Contains(lastDirection) && DungeonGenerator.Random.Instance.Next(0, 99) < directionChangeModifier)
        {
            return lastDirection;
        }
        return open[DungeonGenerator.Random.Instance.Next(0, open.Count - 1)];
    }
}
