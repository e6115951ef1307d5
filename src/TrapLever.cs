/*
 * Lever that switches a set of death traps on and off. It starts active. SetToActive and
 * SetToInactive snap the lever and traps to a state at once. A click from a nearby player toggles
 * the state with sound, a rotation tween and a message.
 */
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

public class TrapLever : MonoBehaviour {
    [System.Serializable]
    public struct TrapLeverData {
        public bool isActive;
    }
    public TrapLeverData trapLeverData;
    public List<DeathTrap> deathTraps = new List<DeathTrap>();
    public GameObject trapGameObject;
    private GameManager gameManager;
    public GameObject lever;

    void Awake() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        trapLeverData.isActive = true;
    }

    public void SetToActive() {
        trapLeverData.isActive = true;
        // The lever tilts −30 degrees on X when active and +30 when inactive, matching the tween
        // targets below.
        lever.transform.localEulerAngles = new Vector3(-30, 0, 0);
        deathTraps.ForEach(item => { item.TurnOn(); });
    }

    public void SetToInactive() {
        trapLeverData.isActive = false;
        lever.transform.localEulerAngles = new Vector3(30, 0, 0);
        deathTraps.ForEach(item => { item.TurnOff(); });
    }

    void OnMouseDown() {
        // Clicks that land on UI, or come while the player is more than 5 units away, do nothing.
        if (gameManager.IsPointerOverUIObject()) {
            return;
        }

        if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 5) {
            return;
        }

        if (trapLeverData.isActive) {
            trapLeverData.isActive = false;
            // Needs an AudioSource on this object; the rotation eases over half a second through
            // DOTween, and the floating text stays for 1.5 seconds next to a chat line.
            transform.GetComponent<AudioSource>().Play();
            lever.transform.DOLocalRotate(new Vector3(30, 0, 0), 0.5f);
            deathTraps.ForEach(item => { item.TurnOff(); });
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Something clicked."), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Something clicked."));
        } else {
            trapLeverData.isActive = true;
            transform.GetComponent<AudioSource>().Play();
            lever.transform.DOLocalRotate(new Vector3(-30, 0, 0), 0.5f);
            deathTraps.ForEach(item => { item.TurnOn(); });
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Something clicked."), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Something clicked."));
        }
    }
}
