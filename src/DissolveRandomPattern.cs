/*
 * Randomizes the _DissolveTex offset once in Awake, with each axis between 1 and 10.
 */
using UnityEngine;
public class DissolveRandomPattern : MonoBehaviour
{
    void Awake()
    {
        transform.GetComponent<Renderer>().material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
    }

}
