/*
 * A wood wall with an intact and a broken visual. Break switches it once to the broken look, with
 * particles and sound. SetStateFromSave restores that look after loading, without effects. The
 * serializable struct carries the broken flag between the wall and save data. Clicking the wall
 * within 5.5 units of the player, when the pointer is not over UI, only shows a localized message
 * in chat and as floating text, and only while the wall is intact.
 */
using DG.Tweening;
using UnityEngine;

public class BreakableWoodWall : MonoBehaviour
{
    [System.Serializable]
    public struct BreakableWoodWallData
    {
        public bool isBreaked;
    }

    public BreakableWoodWallData breakableWoodWallData;

    public GameObject notBreakedGo;
    public GameObject breakedGo;

    public ParticleSystem breakParticle;
    public AudioSource audioSource;

    void Start()
    {
        
    }

    public void Break()
    {
        // This guard makes Break idempotent: a second call plays no particles or sound and leaves
        // the visuals as they are.
        if(breakableWoodWallData.isBreaked)
        {
            return;
        }

        breakableWoodWallData.isBreaked = true;
        breakParticle.Play(true);
        audioSource.Play();
        notBreakedGo.SetActive(false);
        breakedGo.SetActive(true);
    }

    public void SetStateFromSave(BreakableWoodWallData _breakableWoodWallDataFromSave)
    {
        breakableWoodWallData.isBreaked = _breakableWoodWallDataFromSave.isBreaked;

        // This only ever switches to broken. A saved false flag leaves the current visuals
        // untouched.
        if (breakableWoodWallData.isBreaked)
        {
            notBreakedGo.SetActive(false);
            breakedGo.SetActive(true);
        }
    }

    private void OnMouseDown()
    {
        if (GameManager.instance.IsPointerOverUIObject())
        {
            return;
        }

        if (Vector3.Distance(transform.position, GameManager.instance.playerPrefab.transform.position) > 5.5f)
        {
            return;
        }

        if (!breakableWoodWallData.isBreaked)
        {
            var clickText = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Made of ancient hardwood, weapons can't break it.");
            GameManager.instance.AddChatLine(clickText);
            FloatingTextManager.instance.ShowText(clickText, 1.5f);
        }
    }
}
