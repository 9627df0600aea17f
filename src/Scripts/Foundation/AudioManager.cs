/*
 * Plays named clips through one AudioSource per name. Each source is made on first play on mGO and
 * kept in mSounds for reuse; one looping music source is kept apart from them. The on/off flags
 * live in PlayerPrefs through Tools and default to on. Switching a flag off stops what it governs,
 * and playing while it is off returns before any source is made.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sounds and the menu music, switched on and off in PlayerPrefs
/// </summary>
public class AudioManager : GlobalSingleton<AudioManager>
{
    private Dictionary<string, AudioSource> mSounds = new Dictionary<string, AudioSource>();
    private AudioSource mMusic;

    public bool isMusicOn
    {
        get { return Tools.GetBool(PrefsKey.MUSIC, true); }
        set
        {
            Tools.SetBool(PrefsKey.MUSIC, value);
            // Turning music back on does not restart it; the next PlayMusic call does.
            if (!value && mMusic != null)
                mMusic.Stop();
        }
    }

    public bool isSoundOn
    {
        get { return Tools.GetBool(PrefsKey.SOUND, true); }
        set
        {
            Tools.SetBool(PrefsKey.SOUND, value);
            if (!value)
            {
                foreach (AudioSource source in mSounds.Values)
                    source.Stop();
            }
        }
    }

    public void PlaySound(string name, bool loop = false, float volume = 1)
    {
        if (!isSoundOn)
            return;
        AudioSource source;
        if (!mSounds.TryGetValue(name, out source))
        {
            source = CreateSource(name);
            mSounds[name] = source;
        }
        // Loop and volume are applied on every call, so replaying a name can change them; Play
        // restarts the clip.
        source.loop = loop;
        source.volume = volume;
        source.Play();
    }

    public void PlaySound(string name, float volume)
    {
        PlaySound(name, false, volume);
    }

    public void StopSound(string name)
    {
        AudioSource source;
        // The null check matters because a Dictionary lookup throws on a null key.
        if (name != null && mSounds.TryGetValue(name, out source))
            source.Stop();
    }

    public void SetSoundVolume(string name, float volume)
    {
        AudioSource source;
        if (mSounds.TryGetValue(name, out source))
            source.volume = volume;
    }

    public void PlayMusic(float volume)
    {
        if (!isMusicOn)
            return;
        if (mMusic == null)
        {
            mMusic = CreateSource(Audio.MENU);
            mMusic.loop = true;
        }
        mMusic.volume = volume;
        if (!mMusic.isPlaying)
            mMusic.Play();
    }

    private AudioSource CreateSource(string name)
    {
        AudioSource source = mGO.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(ResPath.AUDIO + name);
        return source;
    }
}
