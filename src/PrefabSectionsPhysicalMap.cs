/*
 * Turns virtual-map cells into prefab instances for a map style with one prefab per cell type,
 * rotated about the vertical axis to face the cell's direction. Pieces are placed on a grid spaced
 * by tileSize horizontally, and by wallHeight plus storeySeparationHeight per storey. The start
 * and end queries convert positions from GetWorldPosition to world units with that same spacing,
 * choosing axes from the plane orientation.
 */
using UnityEngine;





public class PrefabSectionsPhysicalMap : PhysicalMap<PrefabSectionsPhysicalMapBehaviour>
{
    public override void CreateObject(VirtualMap map, MetricLocation l, VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation)
    {
        // The prefab is always requested with direction None, so facing comes only from the
        // rotation below. The position works like the oriented variant: (x·tileSize,
        // storey·(wallHeight+separation), y·tileSize).
        GameObject go = Object.Instantiate(behaviour.GetPrefab(cell_type, VirtualMap.DirectionType.None), new Vector3(l.x * behaviour.tileSize, l.storey * (behaviour.wallHeight + behaviour.storeySeparationHeight), l.y * behaviour.tileSize), Quaternion.identity);
        go.name = cell_type.ToString();

        // Cells without a direction are treated as facing North, so they still get a defined yaw.
        if (orientation == VirtualMap.DirectionType.None)
            orientation = VirtualMap.DirectionType.North;

        switch (orientation)
        {
            case VirtualMap.DirectionType.West: go.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f); break;
            case VirtualMap.DirectionType.North: go.transform.localEulerAngles = new Vector3(0.0f, 270.0f, 0.0f); break;
            case VirtualMap.DirectionType.East: go.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f); break;
            case VirtualMap.DirectionType.South: go.transform.localEulerAngles = new Vector3(0.0f, 90.0f, 0.0f); break;
        }

        // The 180° is added on top of the chosen yaw. North ends at 270+180, which is 90°
        // effective; East ends at 180°, South at 270° and West at 360°, which is 0°. A direction
        // with no case keeps the identity rotation from Instantiate, so it ends at 180°.
        go.transform.localEulerAngles = go.transform.localEulerAngles + new Vector3(0, 180.0f, 0);

        AddToMapGameObject(cell_type, go, cell_type == VirtualCell.CellType.Door, l.storey);
    }

    /// <summary>
    /// With XZ orientation, GetWorldPosition returning (3,1,2), tileSize 2, wallHeight 3 and
    /// separation 0.5 gives (6, 3.5, 4).
    /// </summary>
    public override Vector3 GetStartPosition()
    {
        int idx = 0;
        Vector3 initialPos = GetWorldPosition(GetStartLocation(), idx);

        switch (behaviour.mapPlaneOrientation)
        {
            case MapPlaneOrientation.XY:
                initialPos.x = initialPos.x * behaviour.tileSize;
                initialPos.y = initialPos.y * behaviour.tileSize;
                initialPos.z = initialPos.z * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                break;

            case MapPlaneOrientation.XZ:
                initialPos.x = initialPos.x * behaviour.tileSize;
                initialPos.y = initialPos.y * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                initialPos.z = initialPos.z * behaviour.tileSize;
                break;

            case MapPlaneOrientation.YZ:
                initialPos.x = initialPos.x * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                initialPos.y = initialPos.y * behaviour.tileSize;
                initialPos.z = initialPos.z * behaviour.tileSize;
                break;
        }

        return initialPos;
    }

    public override Vector3 GetEndPosition()
    {
        // The end position is read from the last virtual map, so on multi-storey maps it can lie
        // on a different storey than the start.
        int idx = virtualMaps.Length - 1;
        Vector3 finalPos = GetWorldPosition(GetEndLocation(), idx);

        switch (behaviour.mapPlaneOrientation)
        {
            case MapPlaneOrientation.XY:
                finalPos.x = finalPos.x * behaviour.tileSize;
                finalPos.y = finalPos.y * behaviour.tileSize;
                finalPos.z = finalPos.z * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                break;

            case MapPlaneOrientation.XZ:
                finalPos.x = finalPos.x * behaviour.tileSize;
                finalPos.y = finalPos.y * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                finalPos.z = finalPos.z * behaviour.tileSize;
                break;

            case MapPlaneOrientation.YZ:
                finalPos.x = finalPos.x * (behaviour.wallHeight + behaviour.storeySeparationHeight);
                finalPos.y = finalPos.y * behaviour.tileSize;
                finalPos.z = finalPos.z * behaviour.tileSize;
                break;
        }

        return finalPos;
    }
}
