/*
 * Sets this object's Image sprite to avatar1 once, when it wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarSelect : MonoBehaviour
{

	public Sprite avatar1;
	public Sprite avatar2;

	void Awake()
	{
		transform.GetComponent<Image>().sprite = avatar1;
	}

	void Update()
	{

	}
}
