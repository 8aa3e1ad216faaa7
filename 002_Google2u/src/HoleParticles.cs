using UnityEngine;

/// <summary>
/// The particle effects that follow the player's hole. HoleContents creates it with new in Awake
/// and fills each field from the particle object it spawns, so it is a plain holder, not a component.
/// </summary>
public class HoleParticles
{
    public ParticleSystem heartParticles;
    public ParticleSystem heartEmitParticles;
    public ParticleSystem dirtParticles;
    public ParticleSystem smokeParticles;
    public ParticleSystem featherParticles;
    public ParticleSystem waterParticles;
    public SmokeTrail smokeTrail;
}
