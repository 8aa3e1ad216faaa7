// The props, effects and materials that level pieces load by name, in their plainest working form: Burning's
// fire, Rocket's projectile, HoleContents' popcorn and the camera-collision material of CollisionSplineComponent.
using UnityEngine;

public static partial class Boot
{
    static partial void RegisterProps()
    {
        EngineHost.RegisterResource("Particles/Fire Particles", () => Prefab<ParticleSystem>("Fire Particles").gameObject);
        EngineHost.RegisterResource("Props/Rocket", () =>
        {
            RocketProjectile p = Prefab<RocketProjectile>("Rocket");
            p.explosionParticles = Prefab<ParticleSystem>("Explosion", p.transform);
            p.trailParticles = Prefab<ParticleSystem>("Trail", p.transform);
            p.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            p.gameObject.AddComponent<MeshRenderer>();
            return p.gameObject;
        });
        EngineHost.RegisterResource("Props/Popcorn", () =>
        {
            FallState f = Prefab<FallState>("Popcorn");
            f.gameObject.AddComponent<Rigidbody>();
            f.gameObject.AddComponent<SphereCollider>();
            return f.gameObject;
        });
        EngineHost.RegisterResource("Materials/CollisionCamera", () => new Material(Shader.Find("CollisionCamera")));
    }
}
