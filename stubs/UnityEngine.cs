// Stand-in for the Unity engine (namespace UnityEngine): only what the game's scripts and the example call,
// each doing plainly what the engine does. Every object here is a UI object, so its transform is a RectTransform.
using System.Buffers.Binary;
using System.Collections;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
  public class Object
  {
    public string name;

    /// <summary>
    /// Only null is false here; in Unity a destroyed object is false as well.
    /// </summary>
    public static implicit operator bool(Object obj) => obj != null;

    // Copies the original's object with its children and components; a public field that points into the copied
    // tree points at the copy, other values are shared as the engine shares assets.
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
    {
      var copies = new Dictionary<Object, Object>();
      // The original must be a component, as it is cast to one; Unity also copies a GameObject.
      var root = Copy(((Component)(Object)original).gameObject, copies);
      foreach (var (from, to) in copies)
        foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
          var value = field.GetValue(from);
          field.SetValue(to, value is Object o && copies.TryGetValue(o, out var copy) ? copy : value);
        }
      root.name += "(Clone)";
      root.transform.SetParent(parent, worldPositionStays);
      EngineLoop.Wake();
      return (T)copies[original];
    }

    static GameObject Copy(GameObject from, Dictionary<Object, Object> copies)
    {
      var to = new GameObject(from.name) { activeSelf = from.activeSelf };
      copies[from] = to;
      copies[from.transform] = to.transform;
      foreach (var component in from.components.Where(c => c is not Transform))
        copies[component] = to.Add((Component)Activator.CreateInstance(component.GetType()));
      foreach (Transform child in from.transform)
        Copy(child.gameObject, copies).transform.SetParent(to.transform, false);
      return to;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    /// <summary>
    /// Inactive children are searched too; Unity's parameterless call returns only components on
    /// active objects.
    /// </summary>
    public T GetComponentInChildren<T>()
    {
      var found = GetComponent<T>();
      foreach (Transform child in transform)
        if (found == null)
          found = child.GetComponentInChildren<T>();
      return found;
    }
  }

  public class Transform : Component, IEnumerable
  {
    readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Transform parent { get; private set; }
    /// <summary>
    /// Adds up local positions only, where Unity also applies rotation and scale.
    /// </summary>
    public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
    public Vector3 InverseTransformPoint(Vector3 point) => point - position;
    public IEnumerator GetEnumerator() => children.GetEnumerator();

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
      var world = position;
      parent?.children.Remove(this);
      parent = newParent;
      parent?.children.Add(this);
      if (worldPositionStays)
        localPosition = newParent == null ? world : newParent.InverseTransformPoint(world);
    }
  }

  public class RectTransform : Transform { }

  public class MonoBehaviour : Component
  {
    internal bool awoken, started;

    // Runs the coroutine through; an exception inside it is logged and ends that coroutine only.
    public void StartCoroutine(IEnumerator routine)
    {
      try
      {
        // Every yield is passed straight over and a yielded IEnumerator is not run, whereas Unity
        // resumes after each yield and runs a nested one.
        while (routine.MoveNext()) { }
      }
      catch (Exception e)
      {
        Debug.Log(e);
      }
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; }
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject(string name)
    {
      this.name = name;
      transform = (Transform)Add(new RectTransform());
      EngineLoop.objects.Add(this);
    }

    internal Component Add(Component component)
    {
      component.gameObject = this;
      components.Add(component);
      if (component is MonoBehaviour behaviour)
        EngineLoop.behaviours.Add(behaviour);
      return component;
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    /// <summary>
    /// Matches the whole name only; Unity also takes a path such as a/b.
    /// </summary>
    public static GameObject Find(string name) => EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    public void SetActive(bool value)
    {
      // No OnEnable or OnDisable is sent, unlike in Unity.
      activeSelf = value;
      EngineLoop.Wake();
    }

    public void SendMessage(string methodName, object value)
    {
      // A method that no behaviour has is passed over silently; Unity's default logs an error.
      foreach (var behaviour in GetComponents<MonoBehaviour>())
        EngineLoop.Send(behaviour, methodName, value);
    }
  }

  // The player loop that the host runs: Awake, Start, Update, pause and quit, sent to the behaviours by name.
  public static class EngineLoop
  {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    static bool running;
    public static bool Ended { get; private set; }
    public static IReadOnlyList<GameObject> Objects => objects;

    public static void Reset()
    {
      objects.Clear();
      behaviours.Clear();
      running = Ended = false;
    }

    public static void Start()
    {
      running = true;
      Frame();
    }

    public static void Frame()
    {
      Wake();
      foreach (var b in Active().Where(b => !b.started))
      {
        b.started = true;
        Send(b, "Start");
      }
      foreach (var b in Active())
        Send(b, "Update");
    }

    public static void Pause(bool paused)
    {
      foreach (var b in Active())
        Send(b, "OnApplicationPause", paused);
    }

    internal static void Wake()
    {
      if (!running)
        return;
      foreach (var b in behaviours.ToArray().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
      {
        b.awoken = true;
        Send(b, "Awake");
      }
    }

    internal static void Quit()
    {
      if (Ended)
        return;
      Ended = true;
      foreach (var b in Active())
        Send(b, "OnApplicationQuit");
      foreach (var b in behaviours.Where(b => b.awoken).Reverse().ToArray())
        Send(b, "OnDestroy");
    }

    static MonoBehaviour[] Active() => behaviours.Where(b => b.awoken && b.gameObject.activeInHierarchy).ToArray();

    internal static void Send(MonoBehaviour behaviour, string methodName, params object[] args)
    {
      try
      {
        behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
      }
      catch (TargetInvocationException e)
      {
        Debug.Log(e.InnerException);
      }
    }
  }

  public struct Vector2
  {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector3
  {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
  }

  public struct Rect
  {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
  }

  public class Texture2D : Object
  {
    public int width, height;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }

    // A PNG's IHDR chunk holds its width and height, big-endian, at bytes 16 and 20.
    internal static Texture2D FromPng(byte[] png) =>
      new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
  }

  public class Sprite : Object
  {
    public Texture2D texture;
    /// <summary>
    /// The rect, pivot and pixels per unit are dropped here; Unity's sprite keeps them.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
  }

  public class RuntimeAnimatorController : Object { }

  public class Animator : Component
  {
    readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
    public RuntimeAnimatorController runtimeAnimatorController;
    /// <summary>
    /// string.GetHashCode differs from run to run on .NET, unlike Unity's fixed hash.
    /// </summary>
    public static int StringToHash(string name) => name.GetHashCode();
    public void SetBool(int id, bool value) => bools[id] = value;
  }

  // Kept as one small file a key under persistentDataPath.
  public static class PlayerPrefs
  {
    static string PathOf(string key) => Path.Combine(Application.persistentDataPath, key + ".pref");
    public static int GetInt(string key, int defaultValue) => File.Exists(PathOf(key)) ? int.Parse(File.ReadAllText(PathOf(key))) : defaultValue;
    public static void SetInt(string key, int value) => File.WriteAllText(PathOf(key), value.ToString());
  }

  public static class Application
  {
    static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChannelGame");

    public static string persistentDataPath
    {
      get { Directory.CreateDirectory(dataPath); return dataPath; }
      // Settable here; Unity's is read-only.
      set { dataPath = value; }
    }

    public static void Quit() => EngineLoop.Quit();
  }

  public static class JsonUtility
  {
    /// <summary>
    /// Public properties are written too, unlike JsonUtility, which writes fields only.
    /// </summary>
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

    public static T FromJson<T>(string json)
    {
      try
      {
        return JsonSerializer.Deserialize<T>(json, options);
      }
      catch (JsonException e)
      {
        throw new ArgumentException("JSON parse error: " + e.Message, e);
      }
    }
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
  }

  // A Java object on the Android side, played by a C# object: calls go to its method of the same name.
  public class AndroidJavaObject
  {
    readonly object target;
    internal AndroidJavaObject(object target) { this.target = target; }
    public void Call(string methodName, params object[] args) => Invoke(methodName, args);
    public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);
    object Invoke(string methodName, object[] args) => target.GetType().GetMethod(methodName).Invoke(target, args);

    public T GetStatic<T>(string fieldName)
    {
      var value = ((Type)target).GetField(fieldName).GetValue(null);
      return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value) : (T)value;
    }
  }

  // A Java class, played by the C# class of the same full name in the stand-ins.
  public class AndroidJavaClass : AndroidJavaObject
  {
    public AndroidJavaClass(string className) : base(Type.GetType(className)) { }
  }
}
