/*
 * Acts as a switch that is a child of a secret door: a click near the player opens the parent door
 * once and slides the switch itself sideways.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SecretDoorSwitch : MonoBehaviour
{
    public float moveXto = 0.25f;
    private GameManager gameManager;
    private SecretDoor secretDoor;
    public AudioClip openSound;

    private void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // The switch must be a direct child of the object that holds SecretDoor.
        secretDoor = transform.parent.GetComponent<SecretDoor>();
    }

    void OnMouseDown()
    {
        // Daires arayüz üzerindeyken nesnelere tıklanmasını engeller.
        if (EventSystem.current.IsPointerOverGameObject()){
            return;
        }

        // Ignores repeat clicks once the door is open.
        if (secretDoor.secretDoorData.isOpened)
        {
            return;
        }

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5)
        {
            return;
        }

        secretDoor.secretDoorData.isOpened = true;
        secretDoor.Open();
        // Tweens only local x, to moveXto over 0.5 s, and keeps the current y and z.
        transform.DOLocalMove(
                    new Vector3(
                        moveXto,
                        transform.localPosition.y,
                        transform.localPosition.z),
                    0.5f);
    }
}
