/*
 * Plays audio through AudioSources it adds to its own GameObject in Awake: a pool of three
 * sound-effect sources, one narrative source and one looping background-music source. Awake stores
 * the instance in a static field, so callers must not use it before Awake has run.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager AudioManagerInstance;
    
    private AudioSource[] _defaultAudioSourceArray = new AudioSource [3];

    private AudioSource _narrativeAudioSource;

    private AudioSource _BGMAS;
    void Awake()
    {
        AudioManagerInstance = this;
        for (int i = 0; i < _defaultAudioSourceArray.Length; i++)
        {
            _defaultAudioSourceArray[i] = gameObject.AddComponent<AudioSource>();
        }

        _narrativeAudioSource = gameObject.AddComponent<AudioSource>();
        _BGMAS = gameObject.AddComponent<AudioSource>();
        _BGMAS.loop = true;
    }

    /// <summary>
    /// Background music takes the early return, so stopAll has no effect on it. A sound effect goes
    /// to the first idle source in the pool. If all three are busy, the clip is not played. With
    /// stopAll, every source is idle first, so slot 0 takes the clip.
    /// </summary>
    public void PlaySoundByClip(AudioClip clip, bool stopAll = false, float volume = 1f, bool isBGM = false)
    {
        if (isBGM)
        {
            _BGMAS.clip = clip;
            _BGMAS.volume = volume;
            _BGMAS.Play();
            return;
        }
        
        if (stopAll)
        {
            for (int i = 0; i < _defaultAudioSourceArray.Length; i++)
            {
                _defaultAudioSourceArray[i].Stop();
            }
        }
        for (int i = 0; i < _defaultAudioSourceArray.Length; i++)
        {
            if (!_defaultAudioSourceArray[i].isPlaying)
            {
                _defaultAudioSourceArray[i].volume = volume;
                _defaultAudioSourceArray[i].clip = clip;
                _defaultAudioSourceArray[i].Play();
                break;
            }
        }
    }

    public void PlayNarrativeClip(AudioClip clip, float volume)
    {
        // Stopping first means a new narrative line always replaces the current one.
        _narrativeAudioSource.Stop();
        _narrativeAudioSource.clip = clip;
        _narrativeAudioSource.volume = volume;
        _narrativeAudioSource.Play();
    }

    public void StopAllSE()
    {
        for (int i = 0; i < _defaultAudioSourceArray.Length; i++)
        {
            _defaultAudioSourceArray[i].Stop();
        }
    }
}
