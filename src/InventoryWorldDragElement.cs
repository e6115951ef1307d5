/*
 * Each frame this moves the object to the mouse position, projected 10 units in front of the main
 * camera.
 */
using UnityEngine;

public class InventoryWorldDragElement : MonoBehaviour
{
    protected GameManager gameManager;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void Update()
    {
        Vector3 mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f);
        transform.position = Camera.main.ScreenToWorldPoint(mousePos);
    }
}
