/*
 * Plays a particle burst and moves every live particle in a straight line from where it was on the
 * first frame to the target given to Play. The move takes lifeTime seconds, after which the system
 * is stopped and cleared.
 */
using UnityEngine;

public class EffectStars : MonoBehaviour {
    public float lifeTime = 2f;
    public float speed = 0.4f;

    ParticleSystem mPS;
    ParticleSystem.Particle[] mParr;
    Vector3[] mPoses;
    int mI, mL;
    float mTime, mT;
    Vector3 mDesPos;

    void Awake () {
        Init();
    }

    void LateUpdate () {
        if (mPS.isPlaying) {
            // Only Play resets mTime, so positions are captured once, on the first frame after
            // Play.
            if (mTime == 0) {
                mL = mPS.GetParticles(mParr);
                mI = 0;
                while (mI < mL) {
                    mPoses[mI] = mParr[mI].position;
                    mI++;
                }
            }
            mTime += Time.deltaTime;
            // For example, with lifeTime 2 the particles are halfway to mDesPos after 1 second.
            mT = mTime / lifeTime;
            if (mT > 1) {
                mPS.Stop(true);
                mPS.Clear(true);
                return;
            }
            mI = 0;
            while (mI < mL) {
                mParr[mI].position = Vector3.Lerp(mPoses[mI], mDesPos, mT);
                mI++;
            }
            mPS.SetParticles(mParr , mL);
        }
    }

    void Init() {
        if (mPS == null) {
            mPS = GetComponent<ParticleSystem>();
            mParr = new ParticleSystem.Particle[mPS.maxParticles];
            mPoses = new Vector3[mParr.Length];
            mPS.startLifetime = lifeTime;
            mPS.startSpeed = speed;
        }
    }

    public void Play(Vector3 desPos) {
        Init();
        // A new target is accepted only when the system is stopped.
        if (mPS.isStopped) {
            mDesPos = desPos;
            mTime = 0;
            mPS.Play(true);
        }
    }
}
