// Stand-in for the Daedalus dungeon generator's RoomGenerator: carves rooms and opens their doors on a virtual map.

/// <summary>
/// A room covers floor cells leftCorner + 2 * (i, j) for i below width and j below height; the
/// cells between them become room floor and the ring around them room wall. Doors are opened
/// afterwards by DiggingRoomGenerator.CreateDoors.
/// </summary>
public class RoomGenerator
{
    /// <summary>
    /// Answers null when the room has no location (a corner with x = -1) or does not fit the map.
    /// </summary>
    public VirtualRoom CreateRoom(VirtualMap map, int width, int height, VirtualRoom room)
    {
        if (width <= 0 || height <= 0)
        {
            return null;
        }

        CellLocation corner = room.leftCorner;
        int minX = corner.x - 1;
        int minY = corner.y - 1;
        int maxX = corner.x + 2 * width - 1;
        int maxY = corner.y + 2 * height - 1;
        if (corner.x < 0 || map.LocationIsOutsideBounds(new CellLocation(minX, minY)) || map.LocationIsOutsideBounds(new CellLocation(maxX, maxY)))
        {
            return null;
        }

        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                bool onRing = x == minX || y == minY || x == maxX || y == maxY;
                VirtualCell cell = map.GetCell(new CellLocation(x, y));
                cell.type = onRing ? VirtualCell.CellType.RoomWall : VirtualCell.CellType.RoomFloor;
                cell.orientation = VirtualMap.DirectionType.None;
            }
        }

        // A floor cell outside whose only opening led into the room is now shut in: it becomes
        // rock, so the floor left outside stays connected through the room's doors.
        for (int x = minX - 1; x <= maxX + 1; x++)
        {
            for (int y = minY - 1; y <= maxY + 1; y++)
            {
                CellLocation l = new CellLocation(x, y);
                bool inside = x >= minX && x <= maxX && y >= minY && y <= maxY;
                if (!inside && !map.LocationIsOutsideBounds(l) && map.IsFloor(l) && map.IsSurroundedByWalls(l))
                {
                    map.GetCell(l).type = VirtualCell.CellType.Rock;
                }
            }
        }

        return room;
    }

    public void OpenRoomDoor(VirtualMap map, VirtualRoom r, CellLocation start_floor_loc, CellLocation end_floor_loc, CellLocation wall_loc, VirtualMap.DirectionType direction)
    {
        OpenDoor(map, wall_loc, direction);
    }

    public void OpenCorridorDoor(VirtualMap map, VirtualRoom r, CellLocation start_floor_loc, CellLocation end_floor_loc, CellLocation wall_loc, VirtualMap.DirectionType direction)
    {
        OpenDoor(map, wall_loc, direction);
    }

    private static void OpenDoor(VirtualMap map, CellLocation wall_loc, VirtualMap.DirectionType direction)
    {
        VirtualCell cell = map.GetCell(wall_loc);
        cell.type = VirtualCell.CellType.Door;
        cell.orientation = direction;
    }
}
