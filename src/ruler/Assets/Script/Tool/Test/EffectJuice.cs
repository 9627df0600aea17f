/*
 * Plays a particle burst tinted with the current fruit's UI colour. Halfway through its lifetime
 * it takes over the particles and pulls them back to the zero position, then stops. Play schedules
 * Reverse, Reverse records the particle positions, and LateUpdate moves the particles on from
 * those recorded positions.
 */
using UnityEngine;

public class EffectJuice : MonoBehaviour {
    public float lifeTime = 2f;
    public float speed = 0.4f;

    ParticleSystem mPS;
    ParticleSystem.Particle[] mParr;
    Vector3[] mPoses;
    int mI, mL;
    bool mIsReversed;
    float mTime, mT;

    void Awake () {
        Init();
    }

    void LateUpdate () {
        if (mIsReversed && mPS.isPlaying) {
            mTime += Time.deltaTime;
            // This runs at double rate: with lifeTime 2, the pull-back ends after 1 second, once
            // mT passes 1.
            mT = 2 * mTime / lifeTime;
            if (mT > 1) {
                mIsReversed = false;
                mPS.Stop(true);
                mPS.Clear(true);
                return;
            }
            mI = 0;
            while (mI < mL) {
                mParr[mI].position = Vector3.Lerp(mPoses[mI], Vector3.zero, mT);
                mI++;
            }
            mPS.SetParticles(mParr , mL );
        }
    }

    void Init() {
        // The null guard lets Play run before Awake.
        if (mPS == null) {
            mPS = GetComponent<ParticleSystem>();
            mParr = new ParticleSystem.Particle[mPS.maxParticles];
            mPoses = new Vector3[mParr.Length];
            mPS.startLifetime = lifeTime;
            mPS.startSpeed = speed;
        }
    }

    public void Play() {
        Init();
        // Calls made while the system is still playing are ignored.
        if (mPS.isStopped) {
            mPS.startColor = SceneSingleton<PrefsManager>.Instance.curFruit.uiColor;
            mPS.Play(true);
            mIsReversed = false;
            Invoke("Reverse",lifeTime * 0.5f);
        }
    }

    void Reverse() {
        mIsReversed = true;
        mTime = 0;
        mI = 0;
        mL = mPS.GetParticles(mParr);
        while (mI < mL) {
            mPoses[mI] = mParr[mI].position;
            mI++;
        }
    }
}
