// Stand-in for the Daedalus dungeon generator's VirtualRoom: a room's size in floor cells and its corner.

public class VirtualRoom
{
    public int sequentialId;
    public CellLocation leftCorner;

    public VirtualRoom(int width, int height, CellLocation leftCorner)
    {
        Width = width;
        Height = height;
        this.leftCorner = leftCorner;
    }

    public int Width { get; private set; }

    public int Height { get; private set; }
}
