/*
 * Trigger colliders on children of a GridMovement object count how many enemy-tagged colliders are
 * inside on each side. OnTriggerEnter raises the counter for this component's direction and
 * OnTriggerExit lowers it. The parent must have a GridMovement component when Awake runs.
 */
using UnityEngine;

public class EnemyCollisionCheck : MonoBehaviour
{
    private GridMovement gridMovement;
    public Direction direction;
    public enum Direction
    {
        Front, Back, Left, Right
    }

    public void Awake()
    {
        gridMovement =  transform.parent.GetComponent<GridMovement>();
    }

    public void OnTriggerStay(Collider other)
    {
        switch (direction)
        {
            case Direction.Front:
                break;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        // Training dummies are skipped on exit as on entry, so they never change a counter and
        // enter and exit stay paired; any other enemy-tagged collider must carry a BaseEnemy
        // component.
        if (other.tag == "enemy")
        {
            if (other.gameObject.GetComponent<BaseEnemy>().GetAttackType() == BaseEnemy.AttackType.TRAINING_DUMMY)
                return;
            
            if (direction == Direction.Front)
                gridMovement.enemiesInFrontCollider--;
            if (direction == Direction.Back)
                gridMovement.enemiesInBackCollider--;
            if (direction == Direction.Left)
                gridMovement.enemiesInLeftCollider--;
            if (direction == Direction.Right)
                gridMovement.enemiesInRightCollider--;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "enemy")
        {
            if (other.gameObject.GetComponent<BaseEnemy>().GetAttackType() == BaseEnemy.AttackType.TRAINING_DUMMY)
                return;
            
            // Only the counter for this component's own direction changes; two enemies entering a
            // Front trigger raise enemiesInFrontCollider to 2, and one leaving brings it back to
            // 1.
            if (direction == Direction.Front)
                gridMovement.enemiesInFrontCollider++;
            if (direction == Direction.Back)
                gridMovement.enemiesInBackCollider++;
            if (direction == Direction.Left)
                gridMovement.enemiesInLeftCollider++;
            if (direction == Direction.Right)
                gridMovement.enemiesInRightCollider++;
        }
    }
}
