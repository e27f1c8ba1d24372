/*
 * Keeps the run's score and the lasting economy in PlayerPrefs: coins, best score, bought skins,
 * equipped skin and health. Each frame, Update rereads coins and health, pays one coin whenever
 * score reaches the next multiple of five and records any new best. It also restarts on Space once
 * the game-over screen is up. Shop methods spend coins and either set "ItemNBought" or raise
 * "CurrentHealth" toward MaxHealth. Bird calls ReduceHealth and CheckHealth. Build index 1 is the
 * game scene and index 0 the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LogicScript : MonoBehaviour
{
    public int score;
    public Text ScoreText;
    public GameObject GameOverScreen;

    public int Coins;
    public Text CoinsText;
    public Text CoinsText2;
    /// <summary>
    /// Next score that pays a coin. It moves up by 5 after each payout, so coins come at 5, 10, 15
    /// and so on.
    /// </summary>
    public int FrequencyScore = 5;
    
    public AudioSource CoinSound;

    public int HighestScore;
    public Text HighestScoreText;
    public AudioSource HighestScoreAudio;
    /// <summary>
    /// Latch so the new-best sound plays once per run, even though a new best is recorded on every
    /// later point.
    /// </summary>
    private bool isHighScore = false;

    public Text Price1Text;
    public Text Price2Text;
    public Text Price3Text;
    public Text Price4Text;
    public Text Price5Text;
    public Text LivesPriceText;
    /// <summary>
    /// Coin prices for the five skins, then the extra life.
    /// </summary>
    private int Price1 = 10;
    private int Price2 = 10;
    private int Price3 = 15;
    private int Price4 = 15;
    private int Price5 = 15;
    private int LivesPrice = 20;
    /// <summary>
    /// Cap on bought health; a purchase at or above it is refused.
    /// </summary>
    private int MaxHealth = 3;

    public Button BuyButton1;
    public Button BuyButton2;
    public Button BuyButton3;
    public Button BuyButton4;
    public Button BuyButton5;
    public Button BuyButton6;

    public Button EquipButton1;
    public Button EquipButton2;
    public Button EquipButton3;
    public Button EquipButton4;
    public Button EquipButton5;
    public Button EquipButton6;

    public Button DisabledBuyLivesButton;

    /// <summary>
    /// Cached copy of the stored health, reread from PlayerPrefs by Update and before each change.
    /// </summary>
    int CurrentHealth;

    public AudioSource BuySound;
    public AudioSource PurchaseDeniedSound;
    public Text CurrentHealthText;

        public Image HeartOne;
        public Image HeartTwo;
        public Image HeartThree;

    void Start()
    {

        HighestScore = PlayerPrefs.GetInt("HighestScore", 0);
        HighestScoreText.text = HighestScore.ToString();

        Coins = PlayerPrefs.GetInt("Coins", 0);
        CoinsText.text = Coins.ToString();
        CoinsText2.text = Coins.ToString();

        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);
        CurrentHealthText.text = CurrentHealth.ToString();
        
        // Time.timeScale persists across scene loads, so it is reset here as well as in
        // Bird.Start.
        Time.timeScale = 1;
    }

    void Update()
    {

        // Reread every frame so values written by ReduceHealth or the shop methods show up here.
        Coins = PlayerPrefs.GetInt("Coins", 0);
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);

        // Uses equality, so it fires once as score steps through each multiple of five via
        // AddScore(1); score 5 pays a coin and moves the target to 10.
        if (score == FrequencyScore)
        {
            Coins += 1;
            FrequencyScore += 5;
            CoinsText.text = Coins.ToString();
            CoinSound.Play();
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.Save();
        }

        // Stored on every new best point rather than only at game over.
        if (score > HighestScore)
        {
            HighestScore = score;
            HighestScoreText.text = HighestScore.ToString();
            HighScoreExceededSound();
            PlayerPrefs.SetInt("HighestScore", HighestScore);
            PlayerPrefs.Save();
        }

        // Space restarts only while the game-over screen is up; Bird ignores Space then because
        // isAlive is false.
        if (GameOverScreen.activeSelf && Input.GetKeyDown(KeyCode.Space))
        {
            RestartGame();
        }
    }

    /// <summary>
    /// Matches the shop buttons to saved purchases. For skin N, a purchase hides BuyButtonN and
    /// shows EquipButtonN+1, while EquipButton1 is never toggled here. When "MaxHealthReached" is
    /// 1, the lives button is swapped for its disabled twin.
    /// </summary>
    public void UpdateButtonStates()
    {
        if (PlayerPrefs.GetInt("Item1Bought", 0) == 1)
        {
            BuyButton1.gameObject.SetActive(false);
            EquipButton2.gameObject.SetActive(true);
        }
        else
        {
            BuyButton1.gameObject.SetActive(true);
            EquipButton2.gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Item2Bought", 0) == 1)
        {
            BuyButton2.gameObject.SetActive(false);
            EquipButton3.gameObject.SetActive(true);
        }
        else
        {
            BuyButton2.gameObject.SetActive(true);
            EquipButton3.gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Item3Bought", 0) == 1)
        {
            BuyButton3.gameObject.SetActive(false);
            EquipButton4.gameObject.SetActive(true);
        }
        else
        {
            BuyButton3.gameObject.SetActive(true);
            EquipButton4.gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Item4Bought", 0) == 1)
        {
            BuyButton4.gameObject.SetActive(false);
            EquipButton5.gameObject.SetActive(true);
        }
        else
        {
            BuyButton4.gameObject.SetActive(true);
            EquipButton5.gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("Item5Bought", 0) == 1)
        {
            BuyButton5.gameObject.SetActive(false);
            EquipButton6.gameObject.SetActive(true);
        }
        else
        {
            BuyButton5.gameObject.SetActive(true);
            EquipButton6.gameObject.SetActive(false);
        }

        if (PlayerPrefs.GetInt("MaxHealthReached", 0) == 1){

            BuyButton6.gameObject.SetActive(false);
            DisabledBuyLivesButton.gameObject.SetActive(true);

        }
        else
        {

            BuyButton6.gameObject.SetActive(true);
            DisabledBuyLivesButton.gameObject.SetActive(false);

        }
    }

    public void AddScore(int ScoreToAdd)
    {
        score += ScoreToAdd;
        ScoreText.text = score.ToString();
        // Set but not saved here; it is written out on the next PlayerPrefs.Save call.
        PlayerPrefs.SetInt("Score", score);
    }

    public void RestartGame()
    {
        // Reloading build index 1 resets score, FrequencyScore and the new-best latch to their
        // scene values.
        SceneManager.LoadSceneAsync(1);
    }

    public void GameOverEvent()
    {
        GameOverScreen.SetActive(true);
    }

    public void BackToMenu()
    {
        SceneManager.LoadSceneAsync(0);
    }

    void HighScoreExceededSound()
    {
        if (!isHighScore)
        {
            HighestScoreAudio.Play();
            isHighScore = true;
        }
    }

    public void ResetAllPrefs()
    {
        // Erases every key, including coins, purchases, best score, equipped skin and health.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each Buy method follows one pattern. It checks the cached Coins from Update, deducts the
    /// price and saves coins and the bought flag together. It then updates both coin texts and
    /// swaps the buy button for the matching equip button.
    /// </summary>
    public void BuyYellow()
    {
        if (Coins >= Price1)
        {
            Coins -= Price1;
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.SetInt("Item1Bought", 1);
            PlayerPrefs.Save();
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();
            BuyButton1.gameObject.SetActive(false);
            EquipButton2.gameObject.SetActive(true);
            BuySound.Play();
        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    public void BuyOrange()
    {
        if (Coins >= Price2)
        {
            Coins -= Price2;
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.SetInt("Item2Bought", 1);
            PlayerPrefs.Save();
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();
            BuyButton2.gameObject.SetActive(false);
            EquipButton3.gameObject.SetActive(true);
            BuySound.Play();
        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    public void BuyRed()
    {
        if (Coins >= Price3)
        {
            Coins -= Price3;
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.SetInt("Item3Bought", 1);
            PlayerPrefs.Save();
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();
            BuyButton3.gameObject.SetActive(false);
            EquipButton4.gameObject.SetActive(true);
            BuySound.Play();
        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    public void BuyBlue()
    {
        if (Coins >= Price4)
        {
            Coins -= Price4;
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.SetInt("Item4Bought", 1);
            PlayerPrefs.Save();
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();
            BuyButton4.gameObject.SetActive(false);
            EquipButton5.gameObject.SetActive(true);
            BuySound.Play();
        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    public void BuyAqua()
    {
        if (Coins >= Price5)
        {
            Coins -= Price5;
            PlayerPrefs.SetInt("Coins", Coins);
            PlayerPrefs.SetInt("Item5Bought", 1);
            PlayerPrefs.Save();
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();
            BuyButton5.gameObject.SetActive(false);
            EquipButton6.gameObject.SetActive(true);
            BuySound.Play();
        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    public void BuyHealth()
    {
        if (Coins >= LivesPrice)
        {
            
            // At MaxHealth no coins are taken, and the flag is set so UpdateButtonStates shows the
            // disabled button. Example: health 2 with 25 coins becomes health 3 with 5 coins, and
            // the next attempt lands here.
            if (CurrentHealth >= MaxHealth) 
            {

                PlayerPrefs.SetInt("MaxHealthReached", 1);
                PlayerPrefs.Save();
                UpdateButtonStates();
                PurchaseDeniedSound.Play();

            }
            else 
            {

                Coins -= LivesPrice;
                PlayerPrefs.SetInt("Coins", Coins);
                PlayerPrefs.Save();
                CurrentHealth += 1;
                CurrentHealthText.text = CurrentHealth.ToString();
                BuyButton6.gameObject.SetActive(true);
                DisabledBuyLivesButton.gameObject.SetActive(false);
                PlayerPrefs.SetInt("CurrentHealth", CurrentHealth); 
                PlayerPrefs.Save(); 
                BuySound.Play();

            }

            // Runs on both branches, so a refusal at full health also refreshes the coin texts.
            CoinsText.text = Coins.ToString();
            CoinsText2.text = Coins.ToString();

        }
        else
        {
            PurchaseDeniedSound.Play();
        }
    }

    /// <summary>
    /// The Equip methods only store an id from 1 to 6, which Bird.LoadEquippedItem maps to a sprite
    /// when the game scene starts.
    /// </summary>
    public void EquipDefault()
    {
        PlayerPrefs.SetInt("EquippedItem", 1);
        PlayerPrefs.Save();
    }

    public void EquipYellow()
    {
        PlayerPrefs.SetInt("EquippedItem", 2);
        PlayerPrefs.Save();
    }

    public void EquipOrange()
    {
        PlayerPrefs.SetInt("EquippedItem", 3);
        PlayerPrefs.Save();
    }

    public void EquipRed()
    {
        PlayerPrefs.SetInt("EquippedItem", 4);
        PlayerPrefs.Save();
    }

    public void EquipBlue()
    {
        PlayerPrefs.SetInt("EquippedItem", 5);
        PlayerPrefs.Save();
    }

    public void EquipAqua()
    {
        PlayerPrefs.SetInt("EquippedItem", 6);
        PlayerPrefs.Save();
    }

    public void CheckHealth()
    {
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);

        // Hearts shown equal health for values 1 to 3; any other value, including 0 and negatives,
        // hides all three.
        if (CurrentHealth == 3)
        {
            HeartOne.gameObject.SetActive(true);
            HeartTwo.gameObject.SetActive(true);
            HeartThree.gameObject.SetActive(true);
        }
        else if (CurrentHealth == 2)
        {
            HeartOne.gameObject.SetActive(true);
            HeartTwo.gameObject.SetActive(true);
            HeartThree.gameObject.SetActive(false);
        }
        else if (CurrentHealth == 1)
        {
            HeartOne.gameObject.SetActive(true);
            HeartTwo.gameObject.SetActive(false);
            HeartThree.gameObject.SetActive(false);
        }
        else
        {
            HeartOne.gameObject.SetActive(false);
            HeartTwo.gameObject.SetActive(false);
            HeartThree.gameObject.SetActive(false);
        }
    }

    public void ReduceHealth()
    {
        // Reread from storage, because Bird reads the saved value straight after this call.
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);

        // Permits one step below zero: 0 becomes -1, which Bird treats as death, while -1 is left
        // as it is. Clearing MaxHealthReached lets the shop offer lives again.
        if (CurrentHealth >= 0)
        {
            CurrentHealth -= 1;

            PlayerPrefs.SetInt("MaxHealthReached", 0);
            PlayerPrefs.SetInt("CurrentHealth", CurrentHealth);
            PlayerPrefs.Save();
        }

        CheckHealth();
    }

    public void RefreshUI()
    {
        // Sets the health and coin texts from stored values, whatever the cached fields held
        // before.
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);
        CurrentHealthText.text = CurrentHealth.ToString();
        Coins = PlayerPrefs.GetInt("Coins", 0);
        CoinsText.text = Coins.ToString();
        CoinsText2.text = Coins.ToString();
    }

    
}
