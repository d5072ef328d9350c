// Plain stand-in for the Unity engine, which can't be had here: only the members that src/ and the
// start in example/ call. The start does the rest of Unity's part (building scenes, sending calls).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        // The objects of the loaded scene; loading another scene ends them.
        public static List<GameObject> all = new List<GameObject>();
        public string name;
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform = new Transform();
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Calls the method of that name, private ones too, on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            System.Console.WriteLine(message);
        }

        // Runs the routine's steps in order at once; its waits take no time here.
        public void StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
        }
    }

    public class Transform
    {
        public Vector3 position;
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

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    public class Camera : Behaviour
    {
        public float farClipPlane = 1000;
        public float[] layerCullDistances = new float[32];
    }

    public class Terrain : Behaviour
    {
        public float treeBillboardDistance = 50;
        public float treeDistance = 5000;
    }

    public class Animator : Behaviour
    {
    }

    public class Collider : Component
    {
    }

    public class WaitForSeconds
    {
        public WaitForSeconds(float seconds)
        {
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        // The start sets these for one frame.
        public static KeyCode keyReleased;
        public static Vector3 acceleration;

        public static bool GetKeyUp(KeyCode key)
        {
            return key == keyReleased;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, float> saved = new Dictionary<string, float>();

        public static int GetInt(string key, int defaultValue)
        {
            return saved.ContainsKey(key) ? (int)saved[key] : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return saved.ContainsKey(key) ? saved[key] : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            saved[key] = value;
        }

        public static void DeleteAll()
        {
            saved.Clear();
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Time
    {
        public static float timeScale = 1;
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        // Set by the start: the scenes in build order, and what builds one's objects.
        public static string[] scenes;
        public static System.Action<string> build;
        static int active = -1;
        static int requested = -1;

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = active, name = scenes[active] };
        }

        // As in Unity, a load completes on the next frame.
        public static void LoadScene(int buildIndex)
        {
            requested = buildIndex;
        }

        public static void LoadSceneAsync(string sceneName)
        {
            requested = System.Array.IndexOf(scenes, sceneName);
        }

        // The start calls this each frame: ends the loaded scene's objects and builds the
        // requested one. False when no load was requested.
        public static bool LoadRequested()
        {
            if (requested < 0)
            {
                return false;
            }
            active = requested;
            requested = -1;
            GameObject.all.Clear();
            build(scenes[active]);
            return true;
        }
    }
}
