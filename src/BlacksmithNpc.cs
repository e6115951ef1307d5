/*
 * Plays this object's AudioSource, fetched in Awake, whenever the anvil-hit method is called.
 */
using UnityEngine;

public class BlacksmithNpc : MonoBehaviour
{
    public AudioSource source;

    private void Awake()
    {
        this.source = GetComponent<AudioSource>();
    }

    public void PlayAnvilHitSound()
    {
        source.Play();
    }

}
