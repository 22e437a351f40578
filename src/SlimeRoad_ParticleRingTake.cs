/*
 * Sets the start color of its particle systems, either one color per system in order or one color
 * for all of them.
 */
using UnityEngine;

public class SlimeRoad_ParticleRingTake : MonoBehaviour {
    public ParticleSystem[] particleSystems;

    public void SetColor(Color[] _colors) {
        // Uses only the shorter of the two arrays, so any extra systems keep their current color.
        for (int i = 0; i < Mathf.Min(particleSystems.Length, _colors.Length); i++) {
            ParticleSystem.MainModule mm = particleSystems[i].main;
            mm.startColor = new ParticleSystem.MinMaxGradient(_colors[i]);
        }
    }

    public void SetColor(Color _color) {
        for (int i = 0; i < particleSystems.Length; i++) {
            ParticleSystem.MainModule mm = particleSystems[i].main;
            mm.startColor = new ParticleSystem.MinMaxGradient(_color);
        }
    }
}
