/*
 * Holds only a destination GameObject reference and has no behavior of its own.
 */
using UnityEngine;

public class LocalTeleport : MonoBehaviour {

	public GameObject destination;

}
