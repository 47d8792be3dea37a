// Stand-in for the rest of the Unity engine's API that the game calls: math types, time, logging,
// PlayerPrefs (kept in memory), Resources (JSON files beside the program), Application, yield
// instructions, WWW (a real HTTP POST) and the built-in components, which keep their values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 one { get { return new Vector2(1, 1); } }
        public static Vector2 operator *(Vector2 v, float f) { return new Vector2(v.x * f, v.y * f); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>Holds a rotation as Euler angles; nothing here needs more than that.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 angles)
        {
            return new Quaternion { eulerAngles = angles };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Writes to standard output just as Log does, with no error level, whereas Unity's console
        /// marks the message as an error.
        /// </summary>
        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run, whereas Unity writes them to disk. Reading a
        /// key with the other type's getter throws InvalidCastException here, whereas Unity returns
        /// the default.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.ContainsKey(key) ? (int)values[key] : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.ContainsKey(key) ? (string)values[key] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, whereas Unity's float Range
        /// can return max.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/PATH.json beside the program into a new asset holding a component of the
        /// asked type: each property sets the field of that name. A Transform field and each
        /// element of a component array get an object of their own, placed by the JSON's
        /// "position" and "rotation". No file gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                return Fill(GameObject.Asset(Path.GetFileName(path)), type, doc.RootElement);
            }
        }

        static Component Fill(GameObject owner, Type type, JsonElement json)
        {
            Component c = type == typeof(Transform) ? owner.transform : owner.AddComponent(type);
            foreach (JsonProperty p in json.EnumerateObject())
            {
                if (p.Name == "position" || p.Name == "rotation")
                {
                    float[] v = p.Value.Deserialize<float[]>();
                    Vector3 vector = new Vector3(v[0], v[1], v[2]);
                    if (p.Name == "position")
                    {
                        owner.transform.position = vector;
                    }
                    else
                    {
                        owner.transform.rotation = Quaternion.Euler(vector);
                    }
                    continue;
                }
                System.Reflection.FieldInfo field = type.GetField(p.Name);
                Type fieldType = field.FieldType;
                object value;
                if (fieldType.IsArray && typeof(Component).IsAssignableFrom(fieldType.GetElementType()))
                {
                    List<JsonElement> items = new List<JsonElement>(p.Value.EnumerateArray());
                    Array array = Array.CreateInstance(fieldType.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(Fill(Child(owner, p.Name + i), fieldType.GetElementType(), items[i]), i);
                    }
                    value = array;
                }
                else if (typeof(Component).IsAssignableFrom(fieldType))
                {
                    value = Fill(Child(owner, p.Name), fieldType, p.Value);
                }
                else if (fieldType.IsEnum)
                {
                    value = Enum.Parse(fieldType, p.Value.GetString());
                }
                else
                {
                    value = p.Value.Deserialize(fieldType);
                }
                field.SetValue(c, value);
            }
            return c;
        }

        static GameObject Child(GameObject owner, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.parent = owner.transform;
            return child;
        }
    }

    public static class Application
    {
        public static string loadedLevelName;

        /// <summary>The scene changes at the end of the frame, as in Unity.</summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// Only logs the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Yielding this resumes on the next frame, as yield null does, not after a physics step as in
    /// Unity.
    /// </summary>
    public class WaitForFixedUpdate
    {
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    /// <summary>Makes the POST at once; the coroutine that yields it resumes on the next frame.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        public readonly string text = string.Empty;
        public readonly string error;

        /// <summary>
        /// Blocks the caller until the whole reply has been read, whereas Unity's WWW returns at
        /// once and downloads in the background.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage reply = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                text = reply.Content.ReadAsStringAsync().Result;
                if (!reply.IsSuccessStatusCode)
                {
                    error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields fills public properties as well as public fields,
        /// whereas Unity's JsonUtility fills fields only.
        /// </summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true until Stop, since no clip plays to its end, whereas in Unity it
        /// turns false when playback finishes.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool applyRootMotion;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.ContainsKey(name) && (bool)parameters[name]; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.ContainsKey(name) ? (float)parameters[name] : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public class CharacterController : Behaviour
    {
    }

    public class CapsuleCollider : Behaviour
    {
    }

    /// <summary>Keeps its destination; there is no navigation mesh to walk.</summary>
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Present so that the scripts' using directive resolves; they call nothing here.</summary>
    public static class SceneManager
    {
    }
}
