using UnityEngine;

/// <summary>
/// Marker component placed at a mini boss spawn location; it does nothing by itself.
/// </summary>
public class MiniBossSpawnPoint : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
