// Stand-in for the Daedalus dungeon generator's VirtualCell: the kind and facing of one map cell.

[System.Serializable]
public class VirtualCell
{
    public enum CellType
    {
        Rock,
        CorridorWall,
        CorridorFloor,
        RoomWall,
        RoomFloor,
        Door
    }

    public CellType type;
    public VirtualMap.DirectionType orientation;

    public VirtualCell(CellType type)
    {
        this.type = type;
        orientation = VirtualMap.DirectionType.None;
    }

    public static bool IsFloor(CellType type)
    {
        return type == CellType.CorridorFloor || type == CellType.RoomFloor;
    }

    public bool IsWall()
    {
        return type == CellType.CorridorWall || type == CellType.RoomWall || type == CellType.Rock;
    }

    internal bool IsWalkable()
    {
        return IsFloor(type) || type == CellType.Door;
    }
}
