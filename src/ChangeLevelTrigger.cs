/*
 * Stores a target level name and starting point name; it has no behavior.
 */
using UnityEngine;

public class ChangeLevelTrigger : MonoBehaviour
{
    public string levelName = "";

    public string startingPointName = "";

    public ChangeLevelTrigger()
    {

    }
}
