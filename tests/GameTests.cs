/*
 * Plays the game end to end through Player.Start and Player.Command, the same entry points as
 * typed input, and checks scene loads, sounds, labels, object states and saved integers. Each test
 * calls Begin to reset and seed PlayerPrefs and capture standard output. It then sends commands
 * through Do, which returns only the text printed during that call. Frame counts assume Time's 60
 * frames a second, so 60 frames is one second of game time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Engine state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the player's own scenes and typed commands, from cleared PlayerPrefs.</summary>
public class GameTests
{
    /// <summary>
    /// Every print in a test lands here, and Do reads only the slice written since it started, so
    /// earlier output never leaks into a later assertion.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    void Begin(params (string key, int value)[] saved)
    {
        // DeleteAll clears only the in-memory values, so the seeded keys start from an empty set.
        // They must be set before Player.Start because the first scene reads them as it builds, as
        // MenuShowsSavedCoinsAndBestScore checks straight after Begin.
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in saved) PlayerPrefs.SetInt(key, value);
        // Redirected before Start so prints from the first scene and frame are captured too.
        Console.SetOut(output);
        Player.Start();
    }

    /// <summary>Types the commands and returns what the player printed meanwhile.</summary>
    string Do(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (var command in commands) Player.Command(command);
        return output.ToString().Substring(start);
    }

    /// <summary>Flaps once a second, which keeps the bird in the gaps, until the score is reached.</summary>
    string Fly(int score)
    {
        string heard = "";
        // Each round presses Space for one frame and then runs 60 frames, one flap a second. The
        // cap of 30 rounds ends the loop if the score never arrives, so the caller's assertions
        // fail instead of the test hanging.
        for (int i = 0; i < 30 && Label("ScoreText") != score.ToString(); i++) heard += Do("Space", "60");
        return heard;
    }

    string Kill()
    {
        // The pipes' colliders reach only from -24 to 24 in y, so -60 puts the bird far outside
        // the band, and one frame lets the game notice.
        Find("Bird").transform.position = new Vector3(0, -60, 0);
        return Do("1");
    }

    static GameObject Find(string name) => Engine.objects.Find(o => o.name == name);
    static string Label(string name) => Find(name).GetComponent<Text>().text;
    static int Saved(string key) => PlayerPrefs.GetInt(key, 0);
    static int Count(string text, string line) => text.Split('\n').Count(l => l == line);
    static int Hearts() => Engine.objects.Count(o => o.name.StartsWith("Heart") && o.activeSelf);
    static string Sprite() => Find("Bird").GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void PlayFromTheMenuRunsTheGameWithScoreZero()
    {
        Begin();
        Assert.Contains("scene loaded: GAME", Do("Play"));
        float x = Find("Pipe").transform.position.x;
        Do("10");
        Assert.Equal("0", Label("ScoreText"));
        Assert.True(Find("Pipe").transform.position.x < x);
    }

    [Fact]
    public void MenuShowsSavedCoinsAndBestScore()
    {
        Begin(("Coins", 7), ("HighestScore", 12));
        Assert.Equal(new[] { "7", "7", "12" }, new[] { Label("CoinsText"), Label("CoinsText2"), Label("HighestScoreText") });
    }

    [Fact]
    public void MenuSwitchesFullScreenAndExitQuits()
    {
        Begin();
        Assert.Contains("full screen: on", Do("SetFullScreen true"));
        Assert.Contains("full screen: off", Do("SetFullScreen false"));
        Assert.Contains("quit", Do("Exit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SpaceFlapsTheBirdUp()
    {
        Begin();
        Do("Play");
        float y = Find("Bird").transform.position.y;
        string heard = Do("Space", "10");
        Assert.Contains("sound: FlapSound", heard);
        Assert.DoesNotContain("scene loaded", heard);
        Assert.True(Find("Bird").transform.position.y > y);
    }

    [Fact]
    public void NoFlapWhilePausedOrAfterDeath()
    {
        Begin();
        Do("Play", "Escape");
        Assert.DoesNotContain("FlapSound", Do("Space"));
        Do("Escape");
        Kill();
        Assert.DoesNotContain("FlapSound", Do("Space"));
    }

    [Fact]
    public void EscapePausesTimeAndEscapeResumes()
    {
        Begin();
        Do("Play", "10");
        Assert.Contains("sound: PauseSound", Do("Escape"));
        Assert.True(Find("pauseMenu").activeSelf);
        Vector3 bird = Find("Bird").transform.position, pipe = Find("Pipe").transform.position;
        Do("30");
        // With timeScale 0 the stub's deltaTime is 0, so nothing moved by it changes over these 30
        // frames.
        Assert.Equal(bird, Find("Bird").transform.position);
        Assert.Equal(pipe, Find("Pipe").transform.position);
        Assert.Contains("sound: UnpauseSound", Do("Escape", "1"));
        Assert.False(Find("pauseMenu").activeSelf);
        Assert.NotEqual(pipe, Find("Pipe").transform.position);
    }

    [Fact]
    public void PauseButtonsWorkAndNoPauseAfterDeath()
    {
        Begin();
        Do("Play");
        Assert.Contains("sound: PauseSound", Do("PauseGame"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("sound: UnpauseSound", Do("UnpauseGame"));
        Assert.Equal(1, Time.timeScale);
        Kill();
        Assert.DoesNotContain("PauseSound", Do("Escape"));
    }

    [Fact]
    public void LeavingTheBandEndsTheRunWithOneDeathSound()
    {
        Begin();
        Do("Play");
        Find("Bird").transform.position = new Vector3(0, 60, 0);
        Assert.Equal(1, Count(Do("30"), "sound: DeadSound"));
        Assert.True(Find("GameOverScreen").activeSelf);
    }

    [Fact]
    public void HittingAPipeCostsASpareLife()
    {
        Begin(("CurrentHealth", 3), ("MaxHealthReached", 1));
        Do("Play");
        // Pipes move about 8 units a second, so in 90 frames the first pipe, starting at x 12,
        // reaches the bird's x 0.
        Assert.Contains("sound: HitSound", Do("90"));
        Assert.Equal((2, 2, 0), (Hearts(), Saved("CurrentHealth"), Saved("MaxHealthReached")));
        Assert.False(Find("GameOverScreen").activeSelf);
    }

    [Fact]
    public void HittingAPipeWithoutSpareLivesEndsTheRunAtZeroLives()
    {
        Begin();
        Do("Play");
        string heard = Do("90");
        Assert.Contains("sound: DeadSound", heard);
        Assert.DoesNotContain("HitSound", heard);
        Assert.True(Find("GameOverScreen").activeSelf);
        Assert.Equal(0, Saved("CurrentHealth"));
    }

    [Theory]
    [InlineData(4, "RedBirb")]
    [InlineData(9, "Default")]
    public void EquippedSkinIsTheBirdsSprite(int item, string sprite)
    {
        Begin(("EquippedItem", item));
        Do("Play");
        Assert.Equal(sprite, Sprite());
    }

    [Fact]
    public void PipesMoveLeftAndGoPastTheDeadZone()
    {
        Begin();
        Do("Play", "60");
        // A precision of 1 compares after rounding to one decimal. The first pipe, built at x 12,
        // is near 4 after one second.
        Assert.Equal(4, Find("Pipe").transform.position.x, 1);
        // After 200 frames the first pipe has moved about 26.7 units to near -14.7. It is gone
        // with its children, leaving nine Pipe, Top and Middle objects.
        Do("140");
        Assert.Equal((9, 9, 9), (Engine.objects.Count(o => o.name == "Pipe"), Engine.objects.Count(o => o.name == "Top"), Engine.objects.Count(o => o.name == "Middle")));
    }

    [Fact]
    public void PassingAGapAddsAPoint()
    {
        Begin();
        Do("Play");
        Fly(1);
        Assert.Equal("1", Label("ScoreText"));
        Assert.Equal(1, Saved("Score"));
    }

    [Fact]
    public void AGapPassedAfterDeathAddsNothing()
    {
        Begin();
        Do("Play");
        var bird = Find("Bird").GetComponent<Bird>();
        // Dead and weightless, the bird neither falls nor flaps, so over these two seconds the
        // first pipe goes past it, from x 12 to about -4.
        bird.isAlive = false;
        bird.rb.gravityScale = 0;
        Do("120");
        Assert.Equal("0", Label("ScoreText"));
    }

    [Fact]
    public void EveryFifthPointPaysACoin()
    {
        Begin();
        Do("Play");
        Assert.Equal(1, Count(Fly(5), "sound: CoinSound"));
        Assert.Equal("1", Label("CoinsText"));
        // The stub's SetInt changes only memory, so finding the line in the file shows the game
        // also called Save.
        Assert.Contains("Coins=1", File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Fact]
    public void BeatingTheBestScoreSavesItWithOneFanfare()
    {
        Begin(("HighestScore", 1));
        Do("Play");
        // Reaching 1 only equals the seeded best, so there is no fanfare. Going on to 3 beats it
        // at both 2 and 3, yet the fanfare sounds only once.
        Assert.DoesNotContain("HighestScoreAudio", Fly(1));
        Assert.Equal(1, Count(Fly(3), "sound: HighestScoreAudio"));
        Assert.Contains("HighestScore=3", File.ReadAllLines("PlayerPrefs.txt"));
        Do("BackToMenu");
        Assert.Equal("3", Label("HighestScoreText"));
    }

    [Fact]
    public void AtGameOverSpaceOrRestartStartsAfreshAndBackToMenuReturns()
    {
        Begin();
        Do("Play");
        Fly(1);
        Kill();
        Assert.Contains("scene loaded: GAME", Do("Space"));
        Assert.Equal("0", Label("ScoreText"));
        Assert.False(Find("GameOverScreen").activeSelf);
        Kill();
        Assert.Contains("scene loaded: GAME", Do("RestartGame"));
        Assert.Contains("scene loaded: MAINMENU", Do("BackToMenu"));
    }

    [Theory]
    [InlineData("BuyYellow", 10, 1)]
    [InlineData("BuyOrange", 10, 2)]
    [InlineData("BuyRed", 15, 3)]
    [InlineData("BuyBlue", 15, 4)]
    [InlineData("BuyAqua", 15, 5)]
    public void BuyingASkinTakesItsPriceWhenTheCoinsSuffice(string buy, int price, int item)
    {
        Begin(("Coins", price - 1));
        // One coin short, the denial sound is the whole output, and neither the coins nor the
        // bought flag change.
        Assert.Equal("sound: PurchaseDeniedSound\n", Do(buy));
        Assert.Equal((price - 1, 0), (Saved("Coins"), Saved($"Item{item}Bought")));
        PlayerPrefs.SetInt("Coins", price);
        Assert.Contains("sound: BuySound", Do("1", buy));
        Assert.Equal((0, 1, "0"), (Saved("Coins"), Saved($"Item{item}Bought"), Label("CoinsText")));
        Assert.False(Find($"BuyButton{item}").activeSelf);
        // An item's equip button is numbered one above it, so buying item 1 shows EquipButton2.
        Assert.True(Find($"EquipButton{item + 1}").activeSelf);
    }

    [Fact]
    public void UpdateButtonStatesFollowsTheSavedFlags()
    {
        // Item 3 bought hides BuyButton3 and shows EquipButton4. The other items stay unbought, so
        // BuyButton1 shows and EquipButton2 hides. MaxHealthReached swaps BuyButton6 for the
        // disabled lives button.
        Begin(("Item3Bought", 1), ("MaxHealthReached", 1));
        Do("UpdateButtonStates");
        string[] shown = { "BuyButton1", "EquipButton4", "DisabledBuyLivesButton" }, hidden = { "EquipButton2", "BuyButton3", "BuyButton6" };
        Assert.All(shown, name => Assert.True(Find(name).activeSelf));
        Assert.All(hidden, name => Assert.False(Find(name).activeSelf));
    }

    [Fact]
    public void BuyHealthSellsLivesUpToThree()
    {
        // A life costs 20, so 45 coins at two lives buy a third and leave 25. At three lives the
        // next buy is denied and sets MaxHealthReached. At zero lives, 19 coins are too few.
        Begin(("Coins", 45), ("CurrentHealth", 2));
        Assert.Contains("sound: BuySound", Do("BuyHealth"));
        Assert.Equal((25, 3, "3"), (Saved("Coins"), Saved("CurrentHealth"), Label("CurrentHealthText")));
        Assert.Contains("sound: PurchaseDeniedSound", Do("BuyHealth"));
        Assert.Equal((25, 3, 1), (Saved("Coins"), Saved("CurrentHealth"), Saved("MaxHealthReached")));
        Assert.True(Find("DisabledBuyLivesButton").activeSelf);
        Assert.False(Find("BuyButton6").activeSelf);
        PlayerPrefs.SetInt("Coins", 19);
        PlayerPrefs.SetInt("CurrentHealth", 0);
        Assert.Contains("sound: PurchaseDeniedSound", Do("1", "BuyHealth"));
        Assert.Equal((19, 0), (Saved("Coins"), Saved("CurrentHealth")));
    }

    [Fact]
    public void EquipSavesTheSkinForTheNextGame()
    {
        Begin();
        Do("EquipAqua");
        Assert.Equal(6, Saved("EquippedItem"));
        Do("Play");
        Assert.Equal("AquaBirb", Sprite());
    }

    [Theory]
    [InlineData(3)]
    [InlineData(2)]
    [InlineData(1)]
    [InlineData(0)]
    public void HeartsShowTheStoredLives(int lives)
    {
        Begin(("CurrentHealth", lives));
        Do("Play");
        Assert.Equal(lives, Hearts());
    }

    [Fact]
    public void ResetAllPrefsWipesTheSave()
    {
        // Saved to the file first, so an empty file afterwards means the reset also wrote the
        // cleared set.
        Begin(("Coins", 30), ("HighestScore", 5), ("Item1Bought", 1), ("EquippedItem", 2), ("CurrentHealth", 2));
        PlayerPrefs.Save();
        Do("ResetAllPrefs");
        Assert.Empty(File.ReadAllLines("PlayerPrefs.txt"));
    }

    [Fact]
    public void RefreshUIRedrawsLivesAndCoins()
    {
        Begin();
        PlayerPrefs.SetInt("Coins", 9);
        PlayerPrefs.SetInt("CurrentHealth", 2);
        Do("RefreshUI");
        Assert.Equal(new[] { "9", "9", "2" }, new[] { Label("CoinsText"), Label("CoinsText2"), Label("CurrentHealthText") });
    }

    [Fact]
    public void CreditsScrollUpAndReturnToTheMenu()
    {
        Begin();
        // The fade takes about a second, so 70 frames cover it and the credits load. The next 60
        // frames scroll Credits upward without leaving, and 2000 more end in the menu.
        Do("FadeToScene CREDITS", "70");
        float y = Find("Credits").transform.position.y;
        Assert.DoesNotContain("scene loaded", Do("60"));
        Assert.True(Find("Credits").transform.position.y > y);
        Assert.Contains("scene loaded: MAINMENU", Do("2000"));
    }

    [Fact]
    public void AKeyInTheCreditsFadesOnceThenLoadsTheMenu()
    {
        Begin();
        Do("FadeToScene CREDITS", "70", "Return", "30");
        Assert.True(Find("FadeCanvas").activeSelf);
        // A second key must not restart the fade. After about 31 frames the overlay is already
        // past half black, and the menu loads within 40 more.
        Do("Space", "1");
        Assert.True(Find("FadeImage").GetComponent<Image>().color.a > 0.5f);
        Assert.Contains("scene loaded: MAINMENU", Do("40"));
    }

    [Fact]
    public void FadeToSceneTakesTheOverlayToBlackThenLoads()
    {
        Begin();
        // The click itself runs one frame, so after 29 more the overlay has faded for 30 frames,
        // about half black. Forty more frames finish the fade and load the credits.
        Do("FadeToScene CREDITS");
        Assert.True(Find("fadeCanvas").activeSelf);
        Do("29");
        Assert.InRange(Find("fadeImage").GetComponent<Image>().color.a, 0.4f, 0.6f);
        Assert.Contains("scene loaded: CREDITS", Do("40"));
    }
}
