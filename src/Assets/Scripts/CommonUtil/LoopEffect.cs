/*
 * Replays the attached particle system and its children every period seconds, starting one period
 * after Start.
 */
using UnityEngine;

public class LoopEffect : MonoBehaviour
{
    public float period = 6;

    private ParticleSystem mPS;

    void Start()
    {
        mPS = GetComponent<ParticleSystem>();
        InvokeRepeating("Play", period, period);
    }

    void Play()
    {
        mPS.Play(true);
    }
}
