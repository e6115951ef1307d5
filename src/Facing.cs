/// <summary>
/// Facing codes for GridMovement.SetFacing: 0 looks down -z, 1 down -x, 2 down +z, 3 down +x. A yaw
/// of 0 faces +z, which the game calls north.
/// </summary>
public static class Facing
{
    public const int SOUTH = 0;
    public const int WEST = 1;
    public const int NORTH = 2;
    public const int EAST = 3;
}
