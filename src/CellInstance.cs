/*
 * A serializable pair of cell type and direction. Copy builds a new instance from another's two
 * values.
 */
using UnityEngine;

[System.Serializable]
public class CellInstance
{
    public VirtualCell.CellType type;
    public VirtualMap.DirectionType dir;


    public CellInstance(VirtualCell.CellType type, VirtualMap.DirectionType dir)
    {
        this.type = type;
        this.dir = dir;
    }

    public static CellInstance Copy(CellInstance other)
    {
        return new CellInstance(other.type, other.dir);
    }
}
