/*
 * Hands out particle systems from a fixed pool in turn. Each call advances the index and wraps it
 * to 0 at the length captured in Awake. With the index starting at 0, the first call returns entry
 * 1.
 */
using UnityEngine;

public class PaintPop_ParticleList : MonoBehaviour {
    public static PaintPop_ParticleList Instance;

    public ParticleSystem[] particles;
    public int curParticleIndex;
    private int maxParticleIndex;

    private void Awake() {
        Instance = this;

        maxParticleIndex = particles.Length;
    }

    public ParticleSystem GetParticle() {
        curParticleIndex++;
        if(curParticleIndex >= maxParticleIndex) {
            curParticleIndex = 0;
        }

        particles[curParticleIndex].Clear(true);

        return particles[curParticleIndex];
    }
}
