// Stand-in for the Daedalus dungeon generator's CellLocation: a cell position on a virtual map.

using System;

[Serializable]
public struct CellLocation : IEquatable<CellLocation>
{
    public int x;
    public int y;

    public CellLocation(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Equals(CellLocation other)
    {
        return x == other.x && y == other.y;
    }

    public override bool Equals(object obj)
    {
        return obj is CellLocation other && Equals(other);
    }

    public override int GetHashCode()
    {
        return x * 73856093 ^ y * 19349663;
    }
}
