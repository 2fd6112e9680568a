using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Plays the sound effects by name. One instance lives across scenes; a later copy destroys itself.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    [Header("Sounds")]
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private AudioMixerGroup mixerGroup;
    public Track[] sounds;

    // One looping source per sound and caller, so each caller stops only its own loop.
    private Dictionary<(string, MonoBehaviour), AudioSource> loops = new Dictionary<(string, MonoBehaviour), AudioSource>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        soundSource.outputAudioMixerGroup = mixerGroup;
    }

    public void PlaySound(string name, float pitchVariation = 0.1f)
    {
        Track sound = GetSound(name);
        if (sound == null)
        {
            return;
        }

        soundSource.pitch = 1f + Random.Range(-pitchVariation, pitchVariation);
        soundSource.PlayOneShot(sound.clip, sound.volume);
    }

    public void PlaySoundLooped(string name, MonoBehaviour source)
    {
        PlaySoundLooped(name, source, source.transform.position, 0f);
    }

    /// <summary>
    /// Starts the loop once; callers may call it every frame while it should play. A maxDistance
    /// above 0 makes it positional.
    /// </summary>
    public void PlaySoundLooped(string name, MonoBehaviour source, Vector3 position, float maxDistance)
    {
        if (loops.TryGetValue((name, source), out AudioSource playing) && playing != null && playing.isPlaying)
        {
            return;
        }

        Track sound = GetSound(name);
        if (sound == null)
        {
            return;
        }

        // The loop lives under its caller, so it ends with the caller's scene.
        GameObject loop = new GameObject(name);
        loop.transform.parent = source.transform;
        loop.transform.position = position;

        AudioSource audioSource = loop.AddComponent<AudioSource>();
        audioSource.outputAudioMixerGroup = mixerGroup;
        audioSource.clip = sound.clip;
        audioSource.volume = sound.volume;
        audioSource.loop = true;
        audioSource.spatialBlend = maxDistance > 0f ? 1f : 0f;
        audioSource.maxDistance = maxDistance;
        audioSource.Play();

        loops[(name, source)] = audioSource;
    }

    public void StopSound(string name, MonoBehaviour source)
    {
        if (loops.TryGetValue((name, source), out AudioSource playing))
        {
            loops.Remove((name, source));
            if (playing != null)
            {
                playing.Stop();
                Destroy(playing.gameObject);
            }
        }
    }

    private Track GetSound(string name)
    {
        foreach (Track sound in sounds)
        {
            if (sound.track == name)
            {
                return sound;
            }
        }

        Debug.LogError("There is no sound with the name '" + name + "' in the Audio Manager.");
        return null;
    }
}
