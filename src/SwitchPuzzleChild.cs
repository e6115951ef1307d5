/*
 * A lever switch that a player within 5 units can click to pull. Each click is checked against UI
 * hits, distance and an already open door, in that order. A pull plays the sound and tweens the
 * lever's rotation to -35° on x. When the tween ends it reports the lever's id to the parent
 * SwitchPuzzle. Reset tweens the rotation to 35° on x and re-enables pulling only when that tween
 * ends.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchPuzzleChild : MonoBehaviour
{
    SwitchPuzzle puzzleParent;
    GameManager gameManager;
    GameObject lever;

    public int id;

    bool isMoving;
    bool isPulled;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        lever = transform.Find("Lever").gameObject;
        puzzleParent = transform.parent.GetComponent<SwitchPuzzle>();
    }

    void OnMouseUpAsButton()
    {
        if (gameManager.IsPointerOverUIObject())
            return;

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5f)
            return;

        if (puzzleParent.door.doorData.isOpened)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The door is already opened."), 2f);
            return;
        }

        if (!isPulled)
        {
            // This is set before the 0.3 s tween, so clicks during the animation can't report the
            // same pull twice.
            isPulled = true;
            GetComponent<AudioSource>().Play();
            lever.transform.DOLocalRotate(new Vector3(-35, 0, 0), 0.3f).OnComplete(() =>
            {
                // The parent learns of the pull only once the rotation finishes.
                puzzleParent.Pulled(id);
            });
        }
    }

    public void Reset()
    {
        lever.transform.DOLocalRotate(new Vector3(35, 0, 0), 0.3f).OnComplete(() =>
        {
            // Cleared only after the tween, so the lever can't be pulled again while it is still
            // moving.
            isPulled = false;
        });
    }
}
