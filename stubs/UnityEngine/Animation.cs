// Stand-in for the Unity engine's Animator, ParticleSystem and AudioSource: they keep the
// state their callers set (state played, particles held, play state). They render and sound nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string mName;

        public bool IsName(string name) { return mName == name; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();
        string mState;

        public void Play(string stateName) { mState = stateName; }

        /// <summary>
        /// The layer and normalizedTime are ignored here, unlike Unity, which starts the state at
        /// normalizedTime on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { mState = stateName; }

        public void SetBool(string name, bool value) { mBools[name] = value; }

        public bool GetBool(string name) { return mBools.TryGetValue(name, out bool value) && value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { mName = mState };
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        readonly List<Particle> mParticles = new List<Particle>();
        bool mPlaying;
        double mPlayedAt;

        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;

        // A burst: playing until its particles' lifetime is over.
        public bool isPlaying { get { return mPlaying && Time.s_time - mPlayedAt < startLifetime; } }

        public bool isStopped { get { return !isPlaying; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.mPlaying = true;
                ps.mPlayedAt = Time.s_time;
                ps.mParticles.Clear();
                // At most ten particles are made at once, all at the object's position; Unity
                // emits them over time by the system's emission settings.
                for (int i = 0; i < System.Math.Min(ps.maxParticles, 10); i++)
                {
                    ps.mParticles.Add(new Particle { position = ps.transform.position });
                }
            }
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.mPlaying = false;
            }
        }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.mParticles.Clear();
            }
        }

        public int GetParticles(Particle[] particles)
        {
            int n = System.Math.Min(particles.Length, mParticles.Count);
            mParticles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            mParticles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                mParticles.Add(particles[i]);
            }
        }

        List<ParticleSystem> Family(bool withChildren)
        {
            List<ParticleSystem> list = new List<ParticleSystem>();
            if (withChildren)
            {
                gameObject.CollectInChildren(list, false);
            }
            else
            {
                list.Add(this);
            }
            return list;
        }
    }

    public class AudioSource : Behaviour
    {
        bool mPlaying;
        double mPlayedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;

        // A looping source plays until stopped; a one-shot for its clip's length.
        public bool isPlaying { get { return mPlaying && (loop || (clip != null && Time.unscaledTime - mPlayedAt < clip.length)); } }

        public void Play()
        {
            mPlaying = true;
            mPlayedAt = Time.unscaledTime;
        }

        public void Stop() { mPlaying = false; }
    }
}
