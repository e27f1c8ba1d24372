/*
 * Fades a full-screen image to opaque, loads a named scene, then fades the image back to
 * transparent. FadeToScene is the entry point, and it activates the canvas before the coroutines
 * run. The canvas is hidden again only when the target is "MAINMENU".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeManager : MonoBehaviour
{
    public static FadeManager instance;
    public Image fadeImage;
    public GameObject fadeCanvas;
    public float fadeDuration = 1f;

    public void FadeToScene(string sceneName)
    {
        fadeCanvas.SetActive(true);
        StartCoroutine(FadeOutIn(sceneName));
    }

    private IEnumerator FadeOutIn(string sceneName)
    {
        yield return StartCoroutine(FadeOut());

        SceneManager.LoadScene(sceneName);

        yield return StartCoroutine(FadeIn());

        if (sceneName == "MAINMENU")
        {
            fadeCanvas.SetActive(false);
        }
    }

    private IEnumerator FadeOut()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            // Alpha is elapsed/duration clamped to 0..1. It uses scaled deltaTime, so at timeScale
            // 0 the fade does not advance.
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Forces exactly opaque after the loop, which can end one frame short of 1.
        color.a = 1f;
        fadeImage.color = color;
    }

    private IEnumerator FadeIn()
    {
        float elapsedTime = 0f;
        Color color = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            color.a = Mathf.Clamp01(1 - (elapsedTime / fadeDuration));
            fadeImage.color = color;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Forces exactly transparent for the same reason.
        color.a = 0f;
        fadeImage.color = color;
    }
}
