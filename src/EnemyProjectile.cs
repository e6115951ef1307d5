/*
 * Reusable enemy projectile: Awake records its start pose under the shooter and hides it, and
 * StartMove puts it back there, detaches it and flies it along its forward axis. Hitting a wall or
 * the player calls Hit, which shows a separate hit effect and hides the projectile again. A player
 * hit also damages all players through GameManager and may call the owning enemy's PerformSkill.
 */
using UnityEngine;
public class EnemyProjectile : MonoBehaviour
{
    public bool isMoving;
    public float baseDamage = 10;
    public float speed = 12f;

    private Vector3 originalPosition;
    private Transform originalParent;
    private GameObject hitParticle;
    private ParticleSystem hitParticleSystem;
    protected GameManager gameManager;
    private AudioSource audioSource;
    private AudioSource audioSourceOnHit;
    public BaseEnemy enemy;

    public void Awake()
    {
        // Awake needs a sibling named ProjectileHit and a scene object named GameManager, and
        // leaves the projectile inactive until StartMove.
        originalPosition = transform.localPosition;
        originalParent = transform.parent;
        hitParticle = transform.parent.Find("ProjectileHit").gameObject;
        audioSourceOnHit = hitParticle.GetComponent<AudioSource>();
        hitParticleSystem = hitParticle.GetComponent<ParticleSystem>();
        gameManager =  GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        gameObject.SetActive(false);
    }

    public void StartMove()
    {
        gameObject.SetActive(false);
        // Reparenting first makes the stored local position relative to the shooter again, the
        // copied rotation aims it where the shooter faces, and SetParent(null) keeps that world
        // pose while it flies.
        transform.SetParent(originalParent);
        transform.localPosition = originalPosition;
        transform.eulerAngles = transform.parent.eulerAngles;
        transform.SetParent(null);
        gameObject.SetActive(true);
        isMoving = true;
        audioSource.Play();
    }

    public void ParentDied()
    {
        hitParticleSystem.Stop();
        hitParticleSystem.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (isMoving)
        {
            transform.position += transform.forward * Time.deltaTime * speed;
        }
    }

    private void Hit()
    {
        isMoving = false;
        // The hit effect is placed one unit ahead and detached so it stays at the impact point;
        // Stop before Play restarts it if it was still running.
        hitParticle.transform.position = transform.position + transform.forward * 1;
        hitParticleSystem.Stop();
        hitParticle.transform.SetParent(null);
        hitParticle.SetActive(true);
        hitParticleSystem.Play();
        audioSourceOnHit.Play();
        gameObject.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "wall")
        {
            Hit();
        }
        if (other.gameObject.tag == "Player")
        {
            Hit();
            
            gameManager.DamageAllPlayer(baseDamage);
            // Range(1,101) returns a value from 1 to 100, so a chance of 30 gives a hit on 30 of
            // the 100 rolls.
            if (enemy != null && Random.Range(1,101) <= enemy.statusEffectChance && !enemy.IsSilenced())
                enemy.PerformSkill();
        }
    }
}
