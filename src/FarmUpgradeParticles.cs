/*
 * Plays the first particle system found on this object or its children.
 */
using UnityEngine;

public class FarmUpgradeParticles : MonoBehaviour
{
    public void Particles()
    {
        GetComponentInChildren<ParticleSystem>().Play();
    }
}
