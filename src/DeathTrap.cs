using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Slides or drops on a repeating timer, or for RollingBladesOnFloor keeps its blades and looping
/// sound on until TurnOff. With the defaults, one cycle takes 0.5 + 0.2 + 1.0 = 1.7 s, which fits
/// inside the 2 s activationRate.
/// </summary>
public class DeathTrap : MonoBehaviour {
    // The time in seconds between each activation of the trap.
    public float activationRate = 2f;

    // The time in seconds before the initial activation of the trap.
    public float startDelay;

    public DeathTrapData deathTrapData;

    public TrapType trapType;

    // The time in seconds it takes for the trap to go from the start position to it's attack position.
    public float moveDownTime = 0.5f;

    // The time in seconds it takes for the trap to return to it's start position.
    public float moveUpTime = 1.0f;

    // The percentage of the attacked enemies max health that will be removed.
    public float damagePercentage = 10f;

    // Play or not to play the trap sound.
    public bool playAudio = true;

    // The y position of the trap before it's first movement.
    protected float startYposition;

    // The x position of the trap before it's first movement.
    protected float startXposition;

    // The vector that defines the traps first position.
    private Vector3 startPosition;

    // The AudioSource attached to the trap, used to play the trap sound.
    private AudioSource audioSource;

    [System.Serializable]
    public struct DeathTrapData {
        public bool isActive;
    }

    public enum TrapType {
        CeilingToFloor,

        // Moves from the most left point of the track, towards the whole right track.
        SideLeftToRight,

        // Moves from the most right point of the track, towards the whole left track.
        SideRightToLeft,

        // Moves from the left towards half the track.
        SideLefToRightHalf,

        // Moves from the right towards half the track.
        SideRightToLeftHalf,

        RollingBladesOnFloor
    }

    public List<GameObject> rollingBlades;

    // Use this for initialization
    private void Awake() {
        // The start position is captured before TurnOn, because the side tweens return to
        // startXposition and TurnOff snaps back to startPosition.
        audioSource = GetComponent<AudioSource>();
        startYposition = transform.position.y;
        startXposition = transform.position.x;

        startPosition = new Vector3(transform.position.x, transform.position.y,
            transform.position.z);
        // Every trap starts switched on as soon as it loads.
        TurnOn();
    }

    public void TurnOn() {
        deathTrapData.isActive = true;

        // Rolling blades have no Animate cycle. They just toggle their objects and loop the audio,
        // and TurnOff pauses that audio.
        if (trapType == TrapType.RollingBladesOnFloor) {
            foreach (var b in rollingBlades) {
                b.SetActive(true);
            }

            if (playAudio) {
                audioSource.loop = true;
                audioSource.Play();
            }
        }
        else {
            // Animate first runs after startDelay seconds and then repeats every activationRate
            // seconds until CancelInvoke.
            InvokeRepeating(nameof(Animate), startDelay, activationRate);
        }
    }

    public void TurnOff() {
        deathTrapData.isActive = false;

        if (trapType == TrapType.RollingBladesOnFloor) {
            foreach (var b in rollingBlades) {
                b.SetActive(false);
            }

            if (playAudio) {
                audioSource.Pause();
            }
        }
        else {
            // Stops future cycles and the running one, and puts the trap back at its spawn position.
            CancelInvoke();
            transform.DOKill();
            transform.position = startPosition;
        }
    }

    public float GetDamagePercentage() {
        // Returns zero while PMT.hack1 is set.
        if (PMT.hack1) {
            return 0f;
        }

        return damagePercentage;
    }

    // Handles the trap animations.
    private void Animate() {
        if (playAudio) {
            audioSource.Play();
        }

        // CeilingToFloor moves to the absolute world y of 0.3. The side types move by a relative x
        // offset and then return to the absolute start x.
        if (trapType == TrapType.CeilingToFloor) {
            // Move to the floor.
            transform.DOMoveY(0.3f, moveDownTime).SetEase(Ease.OutQuad).OnComplete(() => {
                // Return to the ceiling.
                transform.DOMoveY(startYposition, moveUpTime).SetDelay(0.2f).SetEase(Ease.InQuad);
            });
        }
        else if (trapType == TrapType.SideLefToRightHalf) {
            // SetRelative makes -2.3 an offset from the current x. From x = 1 the trap goes to
            // -1.3 and then back to 1.
            transform.DOMoveX(-2.3f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() => {
                transform.DOMoveX(startXposition, moveUpTime).SetDelay(0.2f).SetEase(Ease.InQuad);
            });
        }
        else if (trapType == TrapType.SideRightToLeftHalf) {
            transform.DOMoveX(2.3f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() => {
                transform.DOMoveX(startXposition, moveUpTime).SetDelay(0.2f).SetEase(Ease.InQuad);
            });
        }
        else if (trapType == TrapType.SideLeftToRight) {
            transform.DOMoveX(-5f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() => {
                transform.DOMoveX(startXposition, moveUpTime).SetDelay(0.2f).SetEase(Ease.InQuad);
            });
        }
        else if (trapType == TrapType.SideRightToLeft) {
            transform.DOMoveX(4.5f, moveDownTime).SetRelative().SetEase(Ease.OutQuad).OnComplete(() => {
                transform.DOMoveX(startXposition, moveUpTime).SetDelay(0.2f).SetEase(Ease.InQuad);
            });
        }
    }

    /// <summary>
    /// Damage is a quarter of damagePercentage of max health. With 10 and maxHealth 200, that is
    /// 200 * 10 / 4 / 100 = 5.
    /// </summary>
    public void OnTriggerEnter(Collider other) {
        // If the hit gameObject has a "enemy" tag.
        if (other.gameObject.tag == "enemy") {
            // Get the gameObject health component.
            var maxHealth = other.transform.GetComponent<BaseEnemy>().maxHealthPoints;

            // Calculate the damage that the enemy should take.
            var damage = maxHealth * (damagePercentage / 4f / 100);

            // Hurt it!
            other.transform.GetComponent<BaseEnemy>().Hurt(damage, null);
        }
    }
}
