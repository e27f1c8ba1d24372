// The start: does the host's part that Unity's scene files do (the scenes in build order, fields
// filled as the Inspector would) and takes typed commands on standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Player.Start();
for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) Player.Command(line);

public static class Player
{
    public static void Start()
    {
        SceneManager.scenes.Clear();
        SceneManager.scenes.Add(("MAINMENU", MainMenuScene));
        SceneManager.scenes.Add(("GAME", GameScene));
        SceneManager.scenes.Add(("CREDITS", CreditsScene));
        Engine.quit = false;
        SceneManager.LoadSceneAsync(0);
        Engine.Frame();
    }

    /// <summary>A key name presses it for a frame, a number runs that many frames, show prints the
    /// screen, and a script's public method, with its argument, is a click on the button wired to it.</summary>
    public static void Command(string line)
    {
        var words = line.Trim().Split(' ', 2);
        if (words[0] == "show") Engine.Show();
        else if (int.TryParse(words[0], out int frames)) for (int i = 0; i < frames; i++) Engine.Frame();
        else if (Enum.TryParse(words[0], out KeyCode key)) Engine.Press(key);
        else if (words[0] != "") Click(words);
    }

    static void Click(string[] words)
    {
        foreach (var script in Engine.Active<MonoBehaviour>())
        {
            var method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null) continue;
            method.Invoke(script, method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType)).ToArray());
            Engine.Frame();
            return;
        }
        Engine.Log("no button for " + words[0]);
    }

    /// <summary>Fills each empty public field as the Inspector would: an object named after the field,
    /// shared by the scripts of the scene that name it, and a blank sprite named after its field.</summary>
    static void Fill(MonoBehaviour script, bool shop = true)
    {
        foreach (var field in script.GetType().GetFields().Where(f => !f.IsStatic && f.GetValue(script) == null))
        {
            var type = field.FieldType;
            if (!shop && (type == typeof(Button) || field.Name.Contains("Price")) || typeof(MonoBehaviour).IsAssignableFrom(type)) continue;
            if (type == typeof(Sprite)) field.SetValue(script, new Sprite { name = field.Name });
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var found = Engine.objects.Find(o => o.name == field.Name) ?? new GameObject(field.Name);
                field.SetValue(script, type == typeof(GameObject) ? found : found.components.Find(type.IsInstanceOfType) ?? found.AddComponent(type));
            }
        }
    }

    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static void Hide(params Component[] parts)
    {
        foreach (var part in parts) part.gameObject.SetActive(false);
    }

    static LogicScript Logic(bool shop)
    {
        var logic = new GameObject("Logic") { tag = "Logic" }.AddComponent<LogicScript>();
        Fill(logic, shop);
        logic.GameOverScreen.SetActive(false);
        Hide(logic.HeartOne, logic.HeartTwo, logic.HeartThree);
        return logic;
    }

    static void MainMenuScene()
    {
        Fill(new GameObject("Menu").AddComponent<MainMenu>());
        var logic = Logic(true);
        logic.Price1Text.text = logic.Price2Text.text = "10";
        logic.Price3Text.text = logic.Price4Text.text = logic.Price5Text.text = "15";
        logic.LivesPriceText.text = "20";
        Hide(logic.EquipButton2, logic.EquipButton3, logic.EquipButton4, logic.EquipButton5, logic.EquipButton6, logic.DisabledBuyLivesButton);
        var fade = new GameObject("Fade").AddComponent<FadeManager>();
        Fill(fade);
        fade.fadeImage.transform.SetParent(fade.fadeCanvas.transform);
        fade.fadeImage.color = new Color(0, 0, 0, 0);
        fade.fadeCanvas.SetActive(false);
    }

    /// <summary>The bird flaps at x 0; ten pipes come from the right with a gap from -4 to 4.</summary>
    static void GameScene()
    {
        Logic(false).ScoreText.text = "0";
        var bird = new GameObject("Bird") { tag = "Player", layer = 3 };
        bird.AddComponent<SpriteRenderer>();
        bird.AddComponent<Collider2D>();
        var script = bird.AddComponent<Bird>();
        script.rb = bird.AddComponent<Rigidbody2D>();
        script.flap = 5;
        Fill(script);
        script.pauseMenu.SetActive(false);
        for (int i = 1; i <= 10; i++)
        {
            var pipe = Make("Pipe", 12 * i, 0);
            pipe.AddComponent<Pipe>();
            Make("Top", 0, 14, pipe).AddComponent<Collider2D>().size = new Vector2(1, 20);
            Make("Bottom", 0, -14, pipe).AddComponent<Collider2D>().size = new Vector2(1, 20);
            var middle = Make("Middle", 0, 0, pipe).AddComponent<Collider2D>();
            middle.size = new Vector2(1, 8);
            middle.isTrigger = true;
            middle.gameObject.AddComponent<PipeMiddle>();
        }
    }

    /// <summary>Credits rides 2700 above the credits text, so the scroll carries it past 3700.</summary>
    static void CreditsScene()
    {
        var scroll = new GameObject("CreditsScroll").AddComponent<CreditsScroll>();
        scroll.creditsText = new GameObject("creditsText").AddComponent<Text>();
        scroll.creditsText.text = "A bird, some pipes\nThanks for playing";
        scroll.Credits = Make("Credits", 0, 2700, scroll.creditsText.gameObject).AddComponent<Text>();
        scroll.Credits.text = "CREDITS";
    }
}
