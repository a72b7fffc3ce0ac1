/*
 * Fills its particle system to capacity at start and flattens every particle's motion onto the XY
 * plane by zeroing velocity z. It emits, reads the live particles back, edits them and writes the
 * same count back.
 */
using UnityEngine;

public class ParticleBehaviour : MonoBehaviour
{

    private ParticleSystem particleSystemHolder;

    void Awake()
    {
        particleSystemHolder = gameObject.GetComponent<ParticleSystem>();
    }

    // Use this for initialization
    void Start()
    {
        particleSystemHolder.Emit(particleSystemHolder.maxParticles);

        ParticleSystem.Particle[] particles = new ParticleSystem.Particle[particleSystemHolder.maxParticles];
        int particlesCount = particleSystemHolder.GetParticles(particles);

        for (int i = 0; i < particlesCount; i++)
        {
            var temp = particles[i].velocity;
            temp.z = 0;
            particles[i].velocity = temp;
        }

        particleSystemHolder.SetParticles(particles, particlesCount);
    }
}
