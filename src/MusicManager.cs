/*
 * Track pairs a clip with the name used to request it and a per-track volume. MusicManager plays
 * one track at a time on musicSource. PlayMusic validates the name, cancels running coroutines,
 * records playingTrack and starts HandleTrackChange. HandleTrackChange runs Audio.FadeAudio toward
 * minVolumeChange, swaps the clip, then runs it toward currentVolume. Update keeps currentVolume
 * at the track volume times the master volume, and PauseMusic and UnpauseMusic target near silence
 * or currentVolume without stopping playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Track
{
    [Space(10)]
    public AudioClip clip;

    [Header("Music Track")]
    public string track = "Song 1";

    [Space(10)]
    [Range(0f, 1f)] public float volume = 1f;
}

public class MusicManager : MonoBehaviour
{
    [Header("Tracks")]
    [SerializeField] private AudioSource musicSource;
    public Track[] tracks;

    [Header("Settings")]
    [Range(0f, 1f)] public float volume = 0.7f;
    [Range(0f, 1f)][SerializeField] private float minVolumeChange = 0.3f;

    [SerializeField] private float trackChangeFadeDuration = 1f;
    [SerializeField] private float stopFadeDuration = 4f;
    [Space(20)]
    [SerializeField] private bool playOnAwake = true;

    [Space(20)]
    [SerializeField] private Track playingTrack;


    // current volume changes when selecting a new track with a different volume
    private float currentVolume;

    private void Start() 
    {
        if (playOnAwake)
        {
            // Uses the first entry, so tracks must not be empty when playOnAwake is set.
            PlayMusic(tracks[0].track);
        }
    }

    private void Update()
    {
        if (playingTrack != null)
        {
            // A track at 0.5 with a master volume of 0.7 gives 0.35.
            currentVolume = playingTrack.volume * volume;
        }
    }

    public void PlayMusic(string trackName)
    {
        if (!CheckIfTrackExists(trackName))
        {
            Debug.LogError("There is no track with the name '" + trackName + "' in the Music Manager.");
            return;
        }

        // Stops every coroutine on this component, so a track change or pause already in progress
        // cannot keep running alongside the new one.
        StopAllCoroutines();

        Track track = GetTrackByName(trackName);

        playingTrack = track;

        StartCoroutine(HandleTrackChange());
    }

    private IEnumerator HandleTrackChange()
    {
        yield return StartCoroutine(Audio.FadeAudio(musicSource, minVolumeChange, trackChangeFadeDuration));

        musicSource.clip = playingTrack.clip;
        musicSource.Play();

        // currentVolume is read after the first phase finishes, by which time Update has
        // recomputed it for the new track.
        yield return StartCoroutine(Audio.FadeAudio(musicSource, currentVolume, trackChangeFadeDuration));
    }

    private IEnumerator FadeMusic()
    {
        while (musicSource.volume != minVolumeChange)
        {
            yield return null;
        }

        musicSource.clip = playingTrack.clip;
        musicSource.Play();
        StartCoroutine(Audio.FadeAudio(musicSource, currentVolume, trackChangeFadeDuration));
    }

    public void PauseMusic()
    {
        StopAllCoroutines();
        // The target is 0.001 rather than 0, and the source is never stopped, so UnpauseMusic
        // resumes from the same point.
        StartCoroutine(Audio.FadeAudio(musicSource, 0.001f, trackChangeFadeDuration));
    }

    public void UnpauseMusic()
    {
        StopAllCoroutines();
        StartCoroutine(Audio.FadeAudio(musicSource, currentVolume, trackChangeFadeDuration));
    }

    /// <summary>
    /// The first track with a matching name wins; PlayMusic checks that the name exists before
    /// calling this.
    /// </summary>
    private Track GetTrackByName(string trackName)
    {
        foreach (Track track in tracks)
        {
            if (track.track == trackName)
            {
                return track;
            }
        }

        Debug.LogError("No tracks with name name '" + trackName + "' were found.");
        return null;
    }

    private bool CheckIfTrackExists(string trackName)
    {   
        foreach (Track track in tracks)
        {
            if (track.track == trackName)
            {
                return true;
            }
        }

        return false;
    }
}
