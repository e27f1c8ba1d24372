/*
 * Scrolls a credits Text upward and returns to the main menu scene in one of two ways. A second
 * text reaching a height of 3700 loads it directly; pressing Space, Escape or Return fades a
 * full-screen black image in, loads the scene, then fades it out. If no fade canvas is assigned,
 * Start builds one. isTransitioning stops either exit from firing twice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class CreditsScroll : MonoBehaviour
{
    public Text creditsText;
    public float scrollSpeed = 30f;

    public Image fadeImage;
    public GameObject fadeCanvas;
    public float fadeDuration = 1f;

    public string mainMenuSceneName = "MAINMENU";

    /// <summary>
    /// Set by either exit and cleared only at the end of FadeIn.
    /// </summary>
    private bool isTransitioning;

    public Text Credits;

    void Start()
    {
        if (fadeCanvas == null || fadeImage == null)
        {
            SetupFadeCanvas();
        }

        StartCoroutine(ScrollText());
    }

    void Update()
    {
        // Tests the world position of Credits, a separate field from creditsText, against 3700,
        // and loads the scene without a fade.
        if (!isTransitioning && Credits.rectTransform.position.y >= 3700)
        {
            isTransitioning = true;
            SceneManager.LoadSceneAsync(mainMenuSceneName);
        }

        CheckForKeyPress();
    }

    IEnumerator ScrollText()
    {
        float startPosition = creditsText.rectTransform.anchoredPosition.y;
        // The text travels its own height plus one screen height; for example, start 0, height
        // 2000 and screen 1080 give an end of 3080.
        float endPosition = startPosition + creditsText.preferredHeight + Screen.height;

        while (creditsText.rectTransform.anchoredPosition.y < endPosition)
        {
            // Scaled by deltaTime, so scrollSpeed is in units per second.
            creditsText.rectTransform.anchoredPosition += new Vector2(0, scrollSpeed) * Time.deltaTime;
            yield return null;
        }
    }

    void CheckForKeyPress()
    {
        if (!isTransitioning && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return)))
        {
            StartCoroutine(FadeOutIn(mainMenuSceneName));
        }
    }

    IEnumerator FadeOutIn(string sceneName)
    {
        isTransitioning = true;
        fadeCanvas.SetActive(true);

        yield return StartCoroutine(FadeOut());

        SceneManager.LoadScene(sceneName);

        yield return StartCoroutine(FadeIn());

        if (sceneName == mainMenuSceneName)
        {
            fadeCanvas.SetActive(false);
        }
    }

    IEnumerator FadeOut()
    {
        float elapsedTime = 0;
        Color color = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            // Alpha rises from 0 to 1 across fadeDuration; for example, 0.5 s into a 1 s fade
            // gives alpha 0.5.
            color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            fadeImage.color = color;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snaps to fully opaque, since the loop can exit with the last alpha below 1.
        color.a = 1;
        fadeImage.color = color;
    }

    IEnumerator FadeIn()
    {
        float elapsedTime = 0;
        Color color = fadeImage.color;
        while (elapsedTime < fadeDuration)
        {
            color.a = Mathf.Clamp01(1 - (elapsedTime / fadeDuration));
            fadeImage.color = color;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        color.a = 0;
        fadeImage.color = color;
        // Only after the fade back to clear are the key exits allowed again.
        isTransitioning = false;
    }

    void SetupFadeCanvas()
    {
        fadeCanvas = new GameObject("FadeCanvas");
        Canvas fadeCanvasComponent = fadeCanvas.AddComponent<Canvas>();
        fadeCanvasComponent.renderMode = RenderMode.ScreenSpaceOverlay;
        fadeCanvas.AddComponent<CanvasGroup>();

        GameObject fadeImageObject = new GameObject("FadeImage");
        fadeImageObject.transform.SetParent(fadeCanvas.transform);

        fadeImage = fadeImageObject.AddComponent<Image>();
        // Begins as transparent black, so the overlay stays invisible until FadeOut raises alpha.
        fadeImage.color = new Color(0, 0, 0, 0);

        RectTransform fadeRectTransform = fadeImage.GetComponent<RectTransform>();
        // Anchors at 0 and 1 with zero offsets stretch the image over the whole canvas.
        fadeRectTransform.anchorMin = new Vector2(0, 0);
        fadeRectTransform.anchorMax = new Vector2(1, 1);
        fadeRectTransform.offsetMin = Vector2.zero;
        fadeRectTransform.offsetMax = Vector2.zero;

        // Hidden until FadeOutIn calls SetActive(true).
        fadeCanvas.SetActive(false);
    }
}
