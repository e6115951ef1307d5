/*
 * Places flat prefab tiles for a 2D map. Every piece is laid at height zero, rotated to lie in the
 * XZ plane and turned to face its direction. Start and end positions scale x and y from
 * GetWorldPosition by tileSize and drop z, regardless of plane orientation.
 */
using UnityEngine;





public class Prefabs2DPhysicalMap : PhysicalMap<Prefabs2DPhysicalMapBehaviour>
{
    public override void CreateObject(VirtualMap map, MetricLocation l, VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation)
    {
        // The storey never affects the height here; every piece starts at y=0.
        GameObject go = Object.Instantiate(behaviour.GetPrefab(cell_type, VirtualMap.DirectionType.None), new Vector3(l.x * behaviour.tileSize, 0.0f, l.y * behaviour.tileSize), Quaternion.identity);
        go.name = cell_type.ToString();

        if (orientation == VirtualMap.DirectionType.None)
            orientation = VirtualMap.DirectionType.North;

        // The 90° X tilt lays each prefab flat. The yaw then turns it: West 0°, North 90°, East
        // 180°, South 270°. A direction with no case keeps the identity rotation.
        switch (orientation)
        {
            case VirtualMap.DirectionType.West: go.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f); break;
            case VirtualMap.DirectionType.North: go.transform.localEulerAngles = new Vector3(90.0f, 90.0f, 0.0f); break;
            case VirtualMap.DirectionType.East: go.transform.localEulerAngles = new Vector3(90.0f, 180.0f, 0.0f); break;
            case VirtualMap.DirectionType.South: go.transform.localEulerAngles = new Vector3(90.0f, 270.0f, 0.0f); break;
        }

        AddToMapGameObject(cell_type, go, cell_type == VirtualCell.CellType.Door, l.storey);
        
        // This runs after AddToMapGameObject, so the shift applies to localPosition, which is
        // relative to the object's parent at this point. It lifts non-floor tiles 0.01 above floor
        // tiles that share the same spot.
        if (!VirtualCell.IsFloor(cell_type))
        {
            go.transform.localPosition += Vector3.up * 0.01f;
        }
    }

    public override Vector3 GetStartPosition()
    {
        int idx = 0;
        Vector3 initialPos = GetWorldPosition(GetStartLocation(), idx);
                
        // Scaling z by zero always puts the result on the z=0 plane.
        initialPos.x = initialPos.x * behaviour.tileSize;
        initialPos.y = initialPos.y * behaviour.tileSize;
        initialPos.z = initialPos.z * 0.0f;

        return initialPos;
    }

    public override Vector3 GetEndPosition()
    {
        int idx = virtualMaps.Length - 1;
        Vector3 finalPos = GetWorldPosition(GetEndLocation(), idx);
                
        finalPos.x = finalPos.x * behaviour.tileSize;
        finalPos.y = finalPos.y * behaviour.tileSize;
        finalPos.z = finalPos.z * 0.0f;

        return finalPos;
    }
}
