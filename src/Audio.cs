using System.Collections;
using UnityEngine;

public static class Audio
{
    /// <summary>
    /// Fades the source's volume to the target over the duration and ends exactly on the target.
    /// </summary>
    public static IEnumerator FadeAudio(AudioSource source, float targetVolume, float duration)
    {
        float startVolume = source.volume;
        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            source.volume = Mathf.Lerp(startVolume, targetVolume, time / duration);
            yield return null;
        }

        source.volume = targetVolume;
    }
}
