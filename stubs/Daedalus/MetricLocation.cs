// Stand-in for the Daedalus dungeon generator's MetricLocation: a cell's position in world units and its storey.

[System.Serializable]
public struct MetricLocation
{
    public float x;
    public float y;
    public int storey;

    public MetricLocation(float x, float y, int storey)
    {
        this.x = x;
        this.y = y;
        this.storey = storey;
    }
}
