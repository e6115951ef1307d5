/*
 * Defines the base for turning generated virtual maps into a world layout, plus the Unity
 * component that holds build options and creates such an interpreter through Generate. Subclasses
 * supply map reading, building and cell-to-metric conversion. GetWorldPosition then turns that
 * conversion into a Unity position.
 */
using UnityEngine;

public abstract class MapInterpreter
{
    protected VirtualMap[] virtual_maps;
    protected PhysicalMap physical_map;
    protected GeneratorBehaviour generator;

    public abstract void ReadMaps (VirtualMap [] maps);
    public abstract void BuildMaps (VirtualMap [] maps);

    /// <summary>
    /// Subclasses read these protected fields, which stay null until Initialise runs.
    /// </summary>
    public virtual void Initialise (VirtualMap [] virtual_maps, PhysicalMap physical_map, GeneratorBehaviour generator)
    {
        this.virtual_maps = virtual_maps;
        this.physical_map = physical_map;
        this.generator = generator;
    }

    public abstract MetricLocation GetWorldLocation (CellLocation l, int storey);
    
    public Vector3 GetWorldPosition(CellLocation l, int storey)
    {
        MetricLocation ml = GetWorldLocation(l, storey);
        
        // The storey index becomes the vertical axis unscaled and metric y goes to z; for example,
        // metric (3,5) on storey 2 gives (3,2,5).
        return new Vector3(ml.x, (float)storey, ml.y);
    }

    protected virtual int TileSeparationSteps => 2;
}


/// <summary>
/// Unity adds a GeneratorBehaviour to the object if one is missing.
/// </summary>
[RequireComponent (typeof (GeneratorBehaviour))]
public abstract class MapInterpreterBehaviour : MonoBehaviour
{
    public bool drawRocks;
    public bool drawWallCorners = false;
    public bool drawDoors;
    public bool createColumnsInRooms;
    public bool randomOrientations;
    public bool useDirectionalFloors = false;
    public bool isolateDirectionalWallsForRooms = false;
    public bool usePerimeter = false;
    public bool internalPerimeter = false;
    public bool addCeilingToCorridors = false;
    public bool addCeilingToRooms = false;

    public abstract MapInterpreter Generate ();

    public virtual bool SupportsRooms => true;
}
