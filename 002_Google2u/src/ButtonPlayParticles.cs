/*
 * Pressing plays the assigned particle system.
 */
using UnityEngine;

public class ButtonPlayParticles : Button
{
    public ParticleSystem particles;

    public override void Do()
    {
        particles.Play();
    }
}
