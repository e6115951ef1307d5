using UnityEngine;

/// <summary>
/// The swing arc in front of a hero; melee attacks replay it on each swing.
/// </summary>
public class BasicMeleeAttackEffect : MonoBehaviour
{
    public void Restart()
    {
        ParticleSystem swing = GetComponent<ParticleSystem>();
        swing.Stop();
        swing.Play(true);
    }
}
