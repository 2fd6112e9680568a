using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an animator state for a set time with the player's movement stopped; started from a
/// UnityEvent.
/// </summary>
public class Cinematic : MonoBehaviour
{
    // Destroyed with its scene, so a reload never leaves a cinematic running.
    private static Cinematic playing;

    [SerializeField] private Animator animator;
    [SerializeField] private string animationState = "Cinematic";
    [SerializeField] private float duration = 3f;

    public static bool IsCinematicActive()
    {
        return playing != null;
    }

    public void PlayCinematic()
    {
        StartCoroutine(PlayAnimation());
    }

    private IEnumerator PlayAnimation()
    {
        playing = this;
        Player.StopMovement(true, this);
        animator.Play(animationState);

        yield return new WaitForSeconds(duration);

        Player.StopMovement(false, this);
        playing = null;
    }
}
