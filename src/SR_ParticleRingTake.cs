/*
 * Sets the start color of a group of particle systems, either one color per system or one color
 * for all of them.
 */
using UnityEngine;

public class SR_ParticleRingTake : MonoBehaviour {
    public ParticleSystem[] particleSystems;

    public void SetColor(Color[] _colors) {
        // Only the shorter of the two arrays is walked, so extra colors or extra systems are left
        // unchanged.
        for (int i = 0; i < Mathf.Min(particleSystems.Length, _colors.Length); i++) {
            ParticleSystem.MainModule psMain = particleSystems[i].main;
            psMain.startColor = new ParticleSystem.MinMaxGradient(_colors[i]);

        }
    }

    public void SetColor(Color _color) {
        for (int i = 0; i < particleSystems.Length; i++) {
            ParticleSystem.MainModule psMain = particleSystems[i].main;
            psMain.startColor = new ParticleSystem.MinMaxGradient(_color);
        }
    }
}
