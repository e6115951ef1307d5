/*
 * Marker holding only an inspector-set health value, atHealth, which defaults to 75.
 */
using UnityEngine;

public class MiniBossAddonSpawnPoint : MonoBehaviour
{
    public int atHealth = 75;
}
