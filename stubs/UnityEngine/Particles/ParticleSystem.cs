// Stand-in for the Unity engine: ParticleSystem. Nothing is drawn. It keeps its playing state and the
// particles emitted into it; a system that is played runs for its duration (1 s of game time for a blank
// one) and then stops by itself unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private readonly List<Particle> particles = new List<Particle>();
        private bool playing;
        private bool paused;
        private float playStart;

        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public ParticleSystemSimulationSpace simulationSpace { get; set; }

        public bool isPlaying => playing && !paused && (loop || Time.time - playStart < duration);
        public bool isPaused => paused;
        public int particleCount => particles.Count;

        public void Play()
        {
            Play(true);
        }

        // Plays this system and, with withChildren, the systems on its child objects too.
        public void Play(bool withChildren)
        {
            if (!paused || !playing) playStart = Time.time;
            playing = true;
            paused = false;
            if (!withChildren) return;
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                if (child != this) child.Play(false);
        }

        public void Pause()
        {
            if (playing) paused = true;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Clear()
        {
            particles.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                particles.Add(new Particle { position = transform.position, size = 1f });
        }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float size { get; set; }
        }
    }
}
