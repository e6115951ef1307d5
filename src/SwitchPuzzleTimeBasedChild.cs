/*
 * A lever that stays pulled only for resetTime seconds. A click from within 5 units slides the
 * lever along local z and notifies the parent after the 0.3 s tween. It also schedules Reset with
 * Invoke. Reset does nothing once the door is open; otherwise it clears isPulled and slides the
 * lever back.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchPuzzleTimeBasedChild : MonoBehaviour
{
    SwitchPuzzleTimeBased puzzleParent;

    public GameObject lever;
    public float resetTime = 2f;

    public bool isPulled;

    void Awake()
    {
        puzzleParent = transform.parent.GetComponent<SwitchPuzzleTimeBased>();
    }

    void OnMouseUpAsButton()
    {
        if (GameManager.instance.IsPointerOverUIObject())
            return;

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5f)
            return;

        if (puzzleParent.doorToOpen.doorData.isOpened)
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/The door is already opened."), 2f);
            return;
        }

        if (!isPulled)
        {
            isPulled = true;
            GetComponent<AudioSource>().Play();
            // This sets an absolute local position, not an offset.
            lever.transform.DOLocalMove(new Vector3(0, 0, -0.118f), 0.3f).OnComplete(() =>
            {
                puzzleParent.Pulled();
            });

            // For example, with resetTime 2, lever A pulled at t=0 stays flagged until 2.0. Lever
            // B pulled at 1.5 reports at 1.8, so the door opens.
            Invoke("Reset", resetTime);
        }
    }

    public void Reset()
    {
        // Once the door is open, every lever stays in its pulled position.
        if (puzzleParent.doorToOpen.doorData.isOpened)
            return;
        // Cleared before the return tween, so the lever can be pulled again while it slides back.
        isPulled = false;
        GetComponent<AudioSource>().Play();
        lever.transform.DOLocalMove(new Vector3(0, 0, 0.118f), 0.3f).OnComplete(() =>
        {
        });
    }
}
