// Stand-in for the Unity engine, which is not rebuilt: the player loop that loads scenes, sends
// the scripts' messages by name and runs frames, and the engine services that the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        public static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(GameObject obj, float due)> doomed = new List<(GameObject, float)>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        //Every object of the loaded scene, parents before their children.
        public static IEnumerable<GameObject> Objects => roots.ToList().SelectMany(Tree);

        //The start registers each scene by name; build returns the scene's root objects.
        public static void AddScene(string name, Func<GameObject[]> build)
        {
            scenes[name] = build;
        }

        internal static void Load(string name)
        {
            roots.Clear();
            doomed.Clear();
            coroutines.Clear();
            foreach (GameObject root in scenes[name]())
            {
                Spawn(root);
            }
            Send("OnLevelWasLoaded");
        }

        internal static void Spawn(GameObject root)
        {
            roots.Add(root);
            foreach (GameObject obj in Tree(root))
            {
                foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
                {
                    Send(behaviour, "OnEnable");
                }
            }
        }

        //Moves game time on by one frame: Start once, then Update, then coroutines and destroys.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            Time.time += seconds;
            foreach (MonoBehaviour behaviour in Behaviours().Where(started.Add).ToList())
            {
                Send(behaviour, "Start");
            }
            Send("Update");

            foreach (IEnumerator routine in coroutines.ToList())
            {
                //A request is answered in the first frame in which game time moves.
                if (routine.Current is WWW www && (seconds == 0 || !www.sending.Wait(TimeSpan.FromSeconds(30))))
                {
                    continue;
                }
                if (!routine.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }

            foreach (var (obj, due) in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove((obj, due));
                roots.Remove(obj);
                obj.parent?.children.Remove(obj);
            }
        }

        //Whether a click can reach the object: in the loaded scene, with no hidden canvas above it.
        public static bool Shown(GameObject obj)
        {
            if (obj.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled)
            {
                return false;
            }
            return obj.parent != null ? Shown(obj.parent) : roots.Contains(obj);
        }

        internal static IEnumerable<GameObject> Tree(GameObject obj)
        {
            return new[] { obj }.Concat(obj.children.SelectMany(Tree));
        }

        internal static GameObject Copy(GameObject original, GameObject parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name, parent);
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                Component componentCopy = component.Copy();
                componentCopy.gameObject = copy;
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (GameObject child in original.children)
            {
                Copy(child, copy, copies);
            }
            return copy;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled);
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().ToList())
            {
                Send(behaviour, message);
            }
        }

        //Calls a message by name, private ones included, as the engine does.
        static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color white => new Color(1, 1, 1);
        public static Color green => new Color(0, 1, 0);
        public static Color black => new Color(0, 0, 0);

        public override string ToString()
        {
            // The named colours print by name. Unity's Color.ToString always prints "RGBA(...)"
            // with the components to three decimals.
            foreach (var (name, color) in new[] { ("red", red), ("yellow", yellow), ("white", white), ("green", green), ("black", black) })
            {
                if (Equals(color))
                {
                    return name;
                }
            }
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Resources
    {
        //The art is missing: each load gives a blank placeholder named after its path.
        public static T Load<T>(string path) where T : Object, new()
        {
            return new T { name = path };
        }
    }

    //Kept between runs in one plain file of key=value lines, as the engine keeps them.
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "prefs");

        static Dictionary<string, int> Read()
        {
            var prefs = new Dictionary<string, int>();
            if (File.Exists(FilePath))
            {
                foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('=')))
                {
                    prefs[pair[0]] = int.Parse(pair[1]);
                }
            }
            return prefs;
        }

        public static bool HasKey(string key)
        {
            return Read().ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Read().TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        //The folder that holds the game's data files.
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        public static event Action quitting;

        //The browser is another program: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            // This stub only raises quitting and nothing stops. Unity's Quit ends the player, so
            // the caller's loop must end on this event.
            quitting?.Invoke();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("Debug.Log: " + message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        //The upper bound is excluded.
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// A plain field that starts empty. Unity's property reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer = string.Empty;
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    //Posts the form as a real HTTP request; error is null on success, else what went wrong.
    public class WWW
    {
        internal readonly Task sending;
        public string error;
        public string text;

        public WWW(string url, WWWForm form)
        {
            sending = Post(url, form);
        }

        async Task Post(string url, WWWForm form)
        {
            try
            {
                using (var client = new HttpClient())
                using (HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        //Replaces the loaded scene's objects with those of the named scene.
        public static void LoadScene(string sceneName)
        {
            // The scene is replaced at once, inside this call. Unity's LoadScene completes only in
            // the next frame.
            Engine.Load(sceneName);
        }
    }
}
