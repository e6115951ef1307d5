/*
 * Holds a key item that DunGen's key system places in a generated room. SpawnKey stores the key's
 * name, parsed as an item id, and clicking the container within 8 units gives the player that
 * item.
 */
using DunGen;
using UnityEngine;
using System;

public class ProceduralKeyContainer : MonoBehaviour, IKeySpawnable
{
	public int keyId = 0;

	public void SpawnKey(Key key, KeyManager manager)
    {
    	keyId = Convert.ToInt32(key.Name);
    }

	void OnMouseDown()
	{
		if(GameManager.instance.IsPointerOverUIObject())
        {
        	return;
        }

    	if(Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 8)
        {
            return;
        }

        // 0 means no key was assigned, so the container just disappears.
        if(keyId == 0)
        {
        	GameManager.instance.ShowOverlayInfoText("Empty...", 2.5f);
			GameObject.Destroy(gameObject);
			return;
        }

        if(GameManager.instance.inventoryManager.AddItemById(keyId))
        {
        	GameManager.instance.audioManager.DropPickup();
        	GameObject.Destroy(gameObject);
        }
	}
}
