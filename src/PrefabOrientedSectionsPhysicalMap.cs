/*
 * Turns virtual-map cells into prefab instances for a map style where the prefab is picked by both
 * cell type and direction, rather than rotated to match the direction. CreateObject lays pieces on
 * a grid. Map x and y are scaled by tileSize, and the storey index is scaled by wallHeight plus
 * storeySeparationHeight. The start and end queries apply the same spacing to positions from
 * GetWorldPosition, with the axes chosen by the behaviour's plane orientation.
 */
using UnityEngine;





public class PrefabOrientedSectionsPhysicalMap : PhysicalMap<PrefabOrientedSectionsPhysicalMapBehaviour>
{
    public override void CreateObject(VirtualMap map, MetricLocation l, VirtualCell.CellType cell_type, VirtualMap.DirectionType orientation)
    {
        // Map y becomes world z and storey becomes world y. With x=3, y=2, storey=1, tileSize=2,
        // wallHeight=3 and separation=0.5, the piece lands at (6, 3.5, 4).
        GameObject go = Object.Instantiate(behaviour.GetPrefab(cell_type, orientation), new Vector3(l.x * behaviour.tileSize, l.storey * (behaviour.wallHeight + behaviour.storeySeparationHeight), l.y * behaviour.tileSize), Quaternion.identity);
        go.name = cell_type.ToString() + "_" + orientation.ToString();
        // Every piece gets the same extra 90° yaw, because facing is already built into the prefab
        // that was picked for this orientation.
        go.transform.localEulerAngles = go.transform.localEulerAngles + new Vector3(0, 90.0f, 0);

        // The door flag is true only for Door cells. The storey is passed so the piece can be
        // grouped by floor.
        AddToMapGameObject(cell_type, go, cell_type == VirtualCell.CellType.Door, l.storey);
    }

    public override Vector3 GetStartPosition()
    {
        int idx = 0;
        Vector3 initialPos = GetWorldPosition(GetStartLocation(), idx);

        // The two in-plane axes are scaled by tileSize and the perpendicular axis by the storey
        // height. An orientation with no matching case returns the position unscaled.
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
        // End uses the last virtual map, while start uses map 0. With a single map, both come from
        // the same map.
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
