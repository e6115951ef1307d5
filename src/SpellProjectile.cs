/*
 * Moves a spell visual that starts at the player. While casting it grows and stays pinned to the
 * player. It then flies straight, along the player's facing or aimed at a target's mid-height. On
 * hitting a wall-like or enemy trigger it stops and hands the hit object to its skill. The skill
 * and playerPosition fields must be set first, because StartCasting reads castTime and collisions
 * pass both on.
 */
using DG.Tweening;
using UnityEngine;

public class SpellProjectile : MonoBehaviour
{
    public Skill skill;
    public string playerPosition;
    public float speed = 8f;

    private GameObject playerPrefab;
    private bool isMoving = false;
    private bool isCasting = false;
    private CapsuleCollider targetCollider;
    private bool moveToTarget = false;

    public void Awake()
    {
        this.playerPrefab = GameObject.Find("PlayerPrefab");
    }

    public void StartCasting(string playerPosition)
    {
        this.isMoving = false;
        // Starts one unit behind the player's facing at a tenth of full size; the tween grows it
        // to 1.3 over castTime, so a castTime of 1 takes one second.
        this.transform.position = this.playerPrefab.transform.position - this.playerPrefab.transform.forward * 1;
        this.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        this.isCasting = true;
        this.transform.DOScale(1.3f, skill.castTime).SetEase(Ease.InQuad);
    }

    private void PrepareMove()
    {
        this.isCasting = false;
        // The collider is turned on only at launch and turned off again on any hit, so one flight
        // reports a single collision.
        this.transform.GetComponent<BoxCollider>().enabled = true;
        this.transform.forward = this.playerPrefab.transform.forward;
        this.transform.position = this.playerPrefab.transform.position - this.playerPrefab.transform.forward * 1;
    }

    public void StartMoveToGameObject(GameObject target)
    {
        if(target != null)
        {
            this.targetCollider = target.GetComponent<CapsuleCollider>();
            this.moveToTarget = true;

            PrepareMove();

            var targetColliderHeight = this.targetCollider.bounds.size.y;
            // Aiming happens after PrepareMove, which would otherwise overwrite it with the
            // player's facing. Half the capsule's height raises the aim point: a 2-unit capsule is
            // aimed 1 unit above the target's origin.
            this.transform.LookAt(target.transform.position + new Vector3(0, targetColliderHeight/2, 0));
            this.isMoving = true;
        }
        else
        {
            StartMove();            
        }
    }

    public void StartMove()
    {
        this.moveToTarget = false;
        PrepareMove();

        this.isMoving = true;
    }

    public void Update()
    {
        if(this.isCasting)
        {
            // While casting, the player's position is copied every frame so the spell follows a
            // moving caster.
            this.transform.position = this.playerPrefab.transform.position;
        }

        if(!this.isMoving)
        {
            return;
        }

        if(this.moveToTarget)
        {
            this.transform.position += this.transform.forward * Time.deltaTime * this.speed;
        }
        else
        {
            this.transform.position += this.transform.forward * Time.deltaTime * this.speed;
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "wall" || other.gameObject.tag == "door" || other.gameObject.tag == "BreakableWoodWall")
        {
            this.isMoving = false;
            this.transform.GetComponent<BoxCollider>().enabled = false;

            skill.SpellReachedWall(other.gameObject, this.playerPosition);
        }

        if(other.gameObject.tag == "enemy")
        {
            this.isMoving = false;
            this.transform.GetComponent<BoxCollider>().enabled = false;
            skill.SpellReachedTarget(other.gameObject, this.playerPosition);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }
}
