/*
 * Clicking the lever within 5 units, with the pointer not over UI, tweens it to a local X rotation
 * of 30 degrees over half a second. The challenge is reset only when that tween completes.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeResetLever : MonoBehaviour
{
    public GameObject lever;

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5f)
        {
            return;
        }

        lever.transform.DOLocalRotate(new Vector3(30, 0, 0), 0.5f, RotateMode.Fast).OnComplete(() =>
        {
            GameManager.instance.ResetChallenge();
        });
    }
}
