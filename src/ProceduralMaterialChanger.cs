/*
 * Tags a renderer with a material role, so level setup can replace its material per level.
 */
using UnityEngine;

public class ProceduralMaterialChanger : MonoBehaviour
{
    public enum MaterialType
	{
	    Wall,
	    Floor,
	    Ceiling,
	    Column
	}

	public MaterialType materialType;

	public void ChangeMaterial(Material _material)
	{
		GetComponent<Renderer>().material = _material;
	}
}
