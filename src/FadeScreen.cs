/*
 * The most recently awakened FadeScreen is kept in a static field, so the static FadeToBlack and
 * FadeToClear calls act on the current scene's image, moving its alpha from its present value to 1
 * or 0 over fadeSpeed seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image to black or clear over fadeSpeed seconds.
/// </summary>
public class FadeScreen : MonoBehaviour
{
    private static FadeScreen instance;

    public float fadeSpeed = 1f;
    [SerializeField] private Image image;

    private void Awake()
    {
        instance = this;

        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }

    public static void FadeToBlack()
    {
        instance.Fade(1f);
    }

    public static void FadeToClear()
    {
        instance.Fade(0f);
    }

    private void Fade(float alpha)
    {
        // A new fade cancels the one running and starts from whatever alpha that one had reached.
        StopAllCoroutines();
        StartCoroutine(FadeImage(alpha));
    }

    private IEnumerator FadeImage(float alpha)
    {
        Color color = image.color;
        float startAlpha = color.a;
        float time = 0f;

        while (time < fadeSpeed)
        {
            time += Time.deltaTime;
            color.a = Mathf.Lerp(startAlpha, alpha, time / fadeSpeed);
            image.color = color;
            yield return null;
        }
    }
}
