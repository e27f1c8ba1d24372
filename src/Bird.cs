/*
 * Drives the player: Space sets an upward velocity, and Escape toggles a pause that freezes
 * Time.timeScale and shows an optional menu. Leaving the vertical band of ±50 ends the run, and so
 * does running out of health. Health lives in PlayerPrefs under "CurrentHealth". LogicScript
 * lowers it on each collision, and this class then rereads it to choose between a hit and a death.
 * Start must find the object tagged "Logic" before anything uses logic, and it picks the sprite
 * from the stored "EquippedItem".
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
    public Rigidbody2D rb;
    public float flap;
    public LogicScript logic;
    public AudioSource FlapSound;
    public AudioSource DeadSound; 
    /// <summary>
    /// Latch that keeps the death sound to a single play, since the out-of-bounds check can fire on
    /// every frame.
    /// </summary>
    private bool played = false; 
    
    public bool isAlive = true;

    private bool isPaused = false;
    public GameObject pauseMenu;
    public AudioSource PauseSound;
    public AudioSource UnpauseSound; 

    public Sprite Default;
    public Sprite YellowBirb;
    public Sprite OrangeBirb;
    public Sprite RedBirb;
    public Sprite BlueBirb;
    public Sprite AquaBirb;

    private SpriteRenderer birbRenderer;
    

    int CurrentHealth;
    public AudioSource HitSound;


    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Logic").GetComponent<LogicScript>();

        birbRenderer = GetComponent<SpriteRenderer>();
        LoadEquippedItem();
        // Time.timeScale is global and survives scene loads, so a value of 0 left by a pause would
        // otherwise freeze this run.
        Time.timeScale = 1f;
        isPaused = false;  
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0); 
        // Shows the hearts that match the stored health as the run begins.
        logic.CheckHealth(); 
    }

    void Update()
    {
        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0);

        if (Input.GetKeyDown(KeyCode.Space) && isAlive && !isPaused)
        {
            rb.velocity = Vector2.up * flap;
            FlapSound.Play();
        }

        // Stays true on every frame while outside the band, so GameOverEvent is called repeatedly;
        // the played flag keeps the sound to one play.
        if (transform.position.y <= -50f || transform.position.y >= 50f)
        {
            logic.GameOverEvent();
            isAlive = false;
            PlayDeadSound();
        }

        // Pausing is refused once dead, so the game-over screen can't be paused.
        if (Input.GetKeyDown(KeyCode.Escape) && isAlive)
        {
            if (isPaused)
            {
                UnpauseGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // ReduceHealth writes the new value to PlayerPrefs, so it is reread here rather than
        // tracked locally. Example: a stored 0 becomes -1, which ends the run; a stored 2 becomes
        // 1, which only plays the hit sound.
        logic.ReduceHealth(); 

        CurrentHealth = PlayerPrefs.GetInt("CurrentHealth", 0); 

        if (CurrentHealth < 0)
        {
            logic.GameOverEvent();
            isAlive = false;

            // Lets the body spin freely once dead.
            rb.freezeRotation = false;

            PlayDeadSound();

            // Puts the stored health back to 0 so the next run does not begin negative.
            if (CurrentHealth <= -1)
            {
                PlayerPrefs.SetInt("CurrentHealth", 0);
                PlayerPrefs.Save();
            }
        }
        else
        {
            HitSound.Play();
        }
    }

    void PlayDeadSound()
    {
        if (!isAlive && !played) 
        {
            DeadSound.Play();
            played = true;
        }
    }

    public void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(true);
        }
        PauseSound.Play();
    }

    public void UnpauseGame()
    {
        Time.timeScale = 1f;
        isPaused = false;
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);
        }
        UnpauseSound.Play();
    }

    void LoadEquippedItem()
    {
        // A missing key gives 1, the default sprite; any value outside 1..6 also falls back to it.
        int equippedItem = PlayerPrefs.GetInt("EquippedItem", 1);
        switch (equippedItem)
        {
            case 1:
                birbRenderer.sprite = Default;
                break;
            case 2:
                birbRenderer.sprite = YellowBirb;
                break;
            case 3:
                birbRenderer.sprite = OrangeBirb;
                break;
            case 4:
                birbRenderer.sprite = RedBirb;
                break;
            case 5:
                birbRenderer.sprite = BlueBirb;
                break;
            case 6:
                birbRenderer.sprite = AquaBirb;
                break;
            default:
                birbRenderer.sprite = Default;
                break;
        }
    }
}
