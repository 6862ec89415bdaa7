// A plain stand-in for the Unity engine: the built-in components and services the game's scripts
// call. No drawing and no sound: an AudioSource only records that it plays.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float unscaledDeltaTime => 1f / 60;
        /// <summary>
        /// Each frame here lasts exactly 1/60 s scaled by timeScale, unlike Unity, where deltaTime
        /// is measured per frame.
        /// </summary>
        public static float deltaTime => timeScale / 60;
    }

    public enum KeyCode
    {
        Space, Escape, W, S, UpArrow, DownArrow
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keysNow.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Engine.keysNow.Contains(key) && !Engine.keysBefore.Contains(key);
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        //Set by the host: the folder the game saves under
        public static string dataPath = ".";
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    //Nothing is ever stored, so every key gives its default
    public static class PlayerPrefs
    {
        public static int GetInt(string key, int defaultValue) => defaultValue;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Any enabled camera counts in this stub, unlike Unity, which takes only a camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => (Camera)Engine.FindAll(typeof(Camera)).Find(c => ((Camera)c).enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, c.z + position.z);
        }
    }

    public enum AnimatorUpdateMode
    {
        Normal, UnscaledTime
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;

        public void SetTrigger(string name)
        {
            if (runtimeAnimatorController != null && gameObject.activeInHierarchy)
            {
                Engine.Animate(this, name);
            }
        }

        //No animation is drawn, so a bool changes nothing
        public void SetBool(string name, bool value)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// The move happens at once in this stub, unlike Unity, which applies MovePosition during
        /// the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = (Vector2)transform.position + offset, b = (Vector2)other.transform.position + other.offset;
            return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x && Math.Abs(a.y - b.y) * 2 < size.y + other.size.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners)
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        float min, max = 1, current;

        public float minValue
        {
            get => min;
            set { min = value; this.value = current; }
        }

        public float maxValue
        {
            get => max;
            set { max = value; this.value = current; }
        }

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, min, max);
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
