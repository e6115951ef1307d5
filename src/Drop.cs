/*
 * A clickable loot pile. When clicked outside UI within 8 units of the player, it passes its items
 * and gold to the inventory and destroys itself only if AddItems reports success.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drop : MonoBehaviour
{
	public List<Item> items = new List<Item>();

	public int goldAmount;

	private GameManager gameManager;

	private void Awake()
	{
		gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	private void OnMouseDown()
	{
		if (gameManager.IsPointerOverUIObject())
		{
			return;
		}
		if (!(Vector3.Distance(base.transform.position, gameManager.playerPrefab.transform.position) > 8f))
		{
			if (gameManager.inventoryManager.AddItems(items, goldAmount))
			{
				gameManager.audioManager.DropPickup();
				Object.Destroy(base.gameObject);
			}
		}
	}
}
