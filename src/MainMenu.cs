/*
 * Shows the stored coins and best score on the menu. It loads build index 1 to play, quits the
 * application, and sets full-screen from a bool supplied by the caller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Text CoinsText;
    public Text CoinsText2;
    public Text HighestScoreText;

    void Start()
    {
        int Coins = PlayerPrefs.GetInt("Coins", 0);
        int HighestScore = PlayerPrefs.GetInt("HighestScore", 0);
        CoinsText.text = Coins.ToString();
        CoinsText2.text = Coins.ToString();
        HighestScoreText.text = HighestScore.ToString();
    }

    public void Play()
    {
        // Index 1 is the same scene that LogicScript.RestartGame loads.
        SceneManager.LoadSceneAsync(1);
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void SetFullScreen(bool isFullScreen)
    {
        Screen.fullScreen = isFullScreen;
    }
}
