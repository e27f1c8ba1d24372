// Stand-in for the Unity engine: the values, components and services that the game's scripts call.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
    }

    /// <summary>Frames run at a fixed 60 a second, scaled by timeScale.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => timeScale / 60f;
    }

    public enum KeyCode { Space, Escape, Return }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
    }

    /// <summary>Integers kept as key=value lines in PlayerPrefs.txt in the working directory.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();
        public static void Save() => File.WriteAllLines(FileName, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Screen
    {
        static bool full;
        /// <summary>
        /// Unity reports the real display height here, but this stub always gives 1080.
        /// </summary>
        public static int height => 1080;

        public static bool fullScreen
        {
            get => full;
            set { full = value; Engine.Log("full screen: " + (value ? "on" : "off")); }
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.quit = true;
            Engine.Log("quit");
        }
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public class Canvas : Component { public RenderMode renderMode; }

    public class CanvasGroup : Component { }

    public class AudioSource : Component
    {
        /// <summary>
        /// This stub only logs the object's name, while Unity plays the clip assigned to the
        /// source.
        /// </summary>
        public void Play() => Engine.Log("sound: " + gameObject.name);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component { public Sprite sprite; }

    /// <summary>Falls under gravity and moves its object by its velocity; no collision response.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool freezeRotation;
    }

    /// <summary>A box of the given size, centred on its object.</summary>
    public class Collider2D : Component
    {
        /// <summary>
        /// Unity's Collider2D has no size field, since size belongs to BoxCollider2D.
        /// </summary>
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
    }

    public class Collision2D { public GameObject gameObject; }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public int fontSize = 14;
        /// <summary>
        /// Unity measures preferredHeight from the font's layout, but this stub counts lines times
        /// fontSize, so two lines at size 14 give 28.
        /// </summary>
        public float preferredHeight => text.Split('\n').Length * fontSize;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Component { public Color color = new Color(1, 1, 1, 1); }

    public class Button : Component { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The scenes in build order, each a name and the code that makes its objects.</summary>
    public static class SceneManager
    {
        public static List<(string name, System.Action build)> scenes = new List<(string name, System.Action build)>();

        public static void LoadScene(string name) => LoadSceneAsync(name);
        public static void LoadSceneAsync(string name) => LoadSceneAsync(scenes.FindIndex(s => s.name == name));
        public static void LoadSceneAsync(int index) => Engine.nextScene = index;
    }
}
