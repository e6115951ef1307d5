/*
 * Runs a usable well with a 600-second cooldown, timed from wellData.lastUsedAt against local
 * DateTime.Now. A click within 8 units, not through UI, either reports that the well is not
 * restored, or calls WellUsed, stamps the time and shrinks the particle effect away. Update brings
 * the effect back once the cooldown has passed.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Well : MonoBehaviour {

  [Serializable]
  public struct WellData {
    public DateTime lastUsedAt;
  }

  public WellData wellData;
  private double cooldownInSeconds = 600; // 10 mins
  GameManager gameManager;
  public AudioSource useAudioSource;
  public GameObject particleGo;
  private Vector3 initialScale;


  void Awake() {
    gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    // MinValue makes a fresh well usable at once.
    wellData.lastUsedAt = DateTime.MinValue;
    initialScale = particleGo.transform.localScale;
  }

  private void Update() {
    // Runs on every frame once the cooldown has passed, resetting scale and reactivating; a well
    // used at time t returns just after t plus 600 seconds.
    if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) < DateTime.Now) {
      SetToActive();
    }
  }

  public void UpdateStateInstantly() {
    // Unlike UpdateState, this hides the particles at once, without the shrink tween.
    if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) > DateTime.Now) {
      particleGo.SetActive(false);
    } else {
      SetToActive();
    }
  }

  public void UpdateState() {
    if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) > DateTime.Now) {
      SetToInactive();
    } else {
      SetToActive();
    }
  }


  void SetToActive() {
    // Restores the scale captured in Awake, undoing the tween that takes the Y scale to 0.
    particleGo.transform.localScale = initialScale;
    particleGo.SetActive(true);
  }

  void SetToInactive() {
    particleGo.transform.DOScaleY(0f, 1.3f)
      .SetEase(Ease.OutQuad)
      .OnComplete(delegate {
        particleGo.SetActive(false);
      });
  }

  void OnMouseDown() {
    if (gameManager.IsPointerOverUIObject()) {
      return;
    }

    if (Vector3.Distance(transform.position, gameManager.playerPrefab.transform.position) > 8f) {
      return;
    }

    if (wellData.lastUsedAt.AddSeconds(cooldownInSeconds) > DateTime.Now) {
      AudioManager.instance.DecorativeElelmentClick();
      FloatingTextManager.instance.ShowText(
        I2.Loc.LocalizationManager.GetTranslation("Dynamic/The well's power is not restored yet."),
        2.5f);
      return;
    }

    gameManager.WellUsed();
    FloatingTextManager.instance.ShowText(
      I2.Loc.LocalizationManager.GetTranslation("Dynamic/The Well of Luminous Power restored"),
      4.0f);

    useAudioSource.Play();
    wellData.lastUsedAt = DateTime.Now;
    UpdateState();
  }
}
