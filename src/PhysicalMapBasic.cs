/*
 * Defines the abstract Unity component that turns an array of virtual maps into a physical map,
 * and a ScriptableObject zone that collects GameObjects. The component needs a GeneratorBehaviour
 * on the same GameObject. Subclasses must supply CheckDefaults and Generate. They may override the
 * capability flags, which return false here, and MeasureSizes, which does nothing here. Zones
 * should come from Create so their container exists before AddObject.
 */
using System.Collections.Generic;
using UnityEngine;





/// <summary>
/// Unity adds a GeneratorBehaviour when this component is added, and stops it from being removed
/// while this component needs it.
/// </summary>
[RequireComponent(typeof(GeneratorBehaviour))]
public abstract class PhysicalMapBehaviour : MonoBehaviour
{
    public bool enabledBatching = false;
    public bool createPlayer;
    public GameObject playerPrefab;
    public MapPlaneOrientation mapPlaneOrientation;

    public bool createEntranceAndExit;
    public GameObject entrancePrefab;
    public GameObject exitPrefab;

    public abstract bool CheckDefaults();

    public virtual bool AutomaticBatching
    {
        get { return false; }
    }

    public virtual bool AutomaticOrientation
    {
        get { return false; }
    }

    public virtual bool ForcedOrientation
    {
        get { return false; }
    }

    public virtual void MeasureSizes()
    {

    }

    public virtual bool SupportsThreeDeeMap
    {
        get { return false; }
    }

    public abstract PhysicalMap Generate(VirtualMap[] maps, GeneratorBehaviour generator, MapInterpreter interpreter);
}

[System.Serializable]
public class PhysicalMapZone : ScriptableObject
{
    [SerializeField]
    public GameObjectListContainer objects;

    /// <summary>
    /// CreateInstance alone leaves objects unassigned, and AddObject would then call Add on null.
    /// </summary>
    public static PhysicalMapZone Create()
    {
        PhysicalMapZone pmz = CreateInstance<PhysicalMapZone>();

        pmz.objects = new GameObjectListContainer();

        return pmz;
    }

    public void AddObject(GameObject go)
    {
        objects.Add(go);
    }

    public List<GameObject> GetObjects()
    {
        // Returns the container's own list, so any edit a caller makes through it changes this
        // zone.
        return this.objects._inner_list;
    }
}
