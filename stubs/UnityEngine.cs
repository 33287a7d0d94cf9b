// Stand-in for the Unity engine, which does not run here: the types and members of UnityEngine that
// the framework and the example call, under Unity's own names. A scene is GameObjects in memory; the
// host program sends Start, Update and OnApplicationPause. No rendering and no input: a tap is
// onClick.Invoke().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Only this conversion checks destroyed. == is not overloaded in this stub, so a destroyed
        /// object still differs from null, whereas Unity's == reports it as null.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        /// <summary>
        /// Destruction takes effect at once here, unlike Unity, which destroys at the end of the
        /// frame. A destroyed component also stays in its object's component list in this stub.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                gameObject.transform.SetParent(null, false);
                gameObject.MarkDestroyed();
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Empty, since no scene is ever unloaded in this stub; Unity marks the object to survive
        /// loading a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Filters only on each object's own activeSelf, so children of an inactive parent are
            // still found, unlike Unity.
            return GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> scene = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            scene.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                Attach((Component)Activator.CreateInstance(type));
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            // Awake runs at once even on an inactive object, whereas Unity waits until the object
            // becomes active.
            component.Call("Awake", null);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            scene.Remove(this);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public void SendMessage(string methodName, object value = null)
        {
            // A message with no receiver is silently ignored here; by default Unity logs an error.
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Call(methodName, value);
            }
        }

        internal void Call(string methodName, object value)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
        }

        public void SetAsLastSibling()
        {
            parent.children.Remove(this);
            parent.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            // A root object has no parent in this stub, so this throws; Unity reorders it among
            // the scene's roots.
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found == null ? null : found.children.FirstOrDefault(c => c.gameObject.name == name);
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot;
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 one
        {
            get { return new Vector3 { x = 1, y = 1, z = 1 }; }
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color white
        {
            get { return new Color { r = 1, g = 1, b = 1, a = 1 }; }
        }

        public static Color black
        {
            get { return new Color { a = 1 }; }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public enum RuntimePlatform
    {
        Android,
        IPhonePlayer
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public static Texture2D whiteTexture
        {
            get { return new Texture2D(4, 4, TextureFormat.RGB24, false); }
        }

        /// <summary>
        /// Reads the size from PNG or JPEG bytes; other bytes leave the texture as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageInfo? info = ImageInfo.FromStream(new MemoryStream(data));
            if (info == null)
            {
                return false;
            }
            width = info.Value.Width;
            height = info.Value.Height;
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.json or .txt from the program's folder.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string found = new[] { file + ".json", file + ".txt" }.FirstOrDefault(File.Exists);
            return found == null ? null : new TextAsset { name = path, text = File.ReadAllText(found) } as T;
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            Object resource = (Object)Activator.CreateInstance(type);
            resource.name = path;
            return resource;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed to Android; Unity reports the running platform.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;

        public static string persistentDataPath
        {
            // A folder beside the program, created on every read; Unity gives a per-app folder on
            // the platform.
            get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName; }
        }

        public static void OpenURL(string url)
        {
            // Only prints the URL; Unity opens it.
            Console.WriteLine("Application.OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel = Environment.OSVersion.VersionString;
        public static string deviceUniqueIdentifier = Environment.MachineName;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size; Unity reports the real screen.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float timeScale = 1f;

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            if (calls != null)
            {
                calls();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void Awake()
        {
            if (!current)
            {
                current = this;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type
        {
            Simple
        }

        public Sprite sprite;
        public Type type;
    }

    public class Text : Graphic
    {
        public string text;
        public Font font;
        public TextAnchor alignment;
        public bool resizeTextForBestFit;
        public int resizeTextMaxSize;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition
        {
            None
        }

        public Transition transition;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
