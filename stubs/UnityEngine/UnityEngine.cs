// Stand-in for the Unity engine: the members that the game's scripts call, and Host, the engine's
// own part (the scene, frame steps, taps). Nothing is rendered: the GUI places what it would draw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine {
  public class Object {
    public string name;
    internal bool destroyed;

    /// <summary>
    /// Destruction here is immediate, components included; Unity delays it until after the current
    /// frame's Update loop.
    /// </summary>
    public static void Destroy(Object obj) {
      GameObject go = obj as GameObject;
      if (go != null) go.components.ForEach(c => c.destroyed = true);
      obj.destroyed = true;
    }

    public static T[] FindObjectsOfType<T>() where T : Component {
      return Host.objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    // As in Unity, a destroyed object compares equal to null.
    static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
    public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : ReferenceEquals(a, b); }
    public static bool operator !=(Object a, Object b) { return !(a == b); }
  }

  public class GameObject : Object {
    internal List<Component> components = new List<Component>();
    public Transform transform;

    public GameObject(string name) {
      this.name = name;
      transform = AddComponent<Transform>();
      Host.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T GetComponent<T>() where T : Component {
      return components.OfType<T>().FirstOrDefault();
    }

    public T GetComponentInChildren<T>() where T : Component {
      return GetComponent<T>() ?? Host.objects.Where(o => !o.destroyed && o.transform.parent == transform)
        .Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// A method that no component has is skipped silently here; Unity's SendMessage by default logs
    /// an error when nothing receives it.
    /// </summary>
    public void SendMessage(string methodName, object value) {
      foreach (Component c in components.ToArray()) Host.Call(c, methodName, value);
    }
  }

  public class Component : Object {
    public GameObject gameObject;
    public bool enabled = true;
    public Transform transform { get { return gameObject.transform; } }
    public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
  }

  public class Transform : Component {
    /// <summary>
    /// Plain fields in this stub: a child's position does not follow its parent, and eulerAngles is
    /// not wrapped into 0 to 360 as Unity returns it.
    /// </summary>
    public Vector3 position, eulerAngles;
    public Transform parent;

    /// <summary>
    /// Adds to eulerAngles directly, where Unity composes a rotation about the object's local axes.
    /// </summary>
    public void Rotate(float x, float y, float z) {
      eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
    }
  }

  public class Renderer : Component { }
  public class MeshRenderer : Renderer { }
  public class Collider : Component { }

  public class AudioSource : Component {
    public int timesPlayed;
    public void Play() { timesPlayed++; }
  }

  public class MonoBehaviour : Component {
    internal bool started;
    public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
  }

  public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  public class RPC : Attribute { }

  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero = new Vector2(0, 0);
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static float Distance(Vector3 a, Vector3 b) {
      return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin { get { return x; } }
    public float xMax { get { return x + width; } }
    public float yMax { get { return y + height; } }
    public bool Contains(Vector2 p) { return p.x >= x && p.x < xMax && p.y >= y && p.y < yMax; }
  }

  public struct Color { public float r, g, b, a; }

  public class Texture2D : Object {
    public int width, height;
    Color[] pixels;

    public Texture2D(int width, int height) {
      this.width = width;
      this.height = height;
      pixels = new Color[width * height];
    }

    public Color[] GetPixels() { return (Color[])pixels.Clone(); }
    public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
    public void Apply() { }

    // Only the size is read from the PNG header; the pixels stay blank.
    internal static Texture2D FromPng(byte[] png, string name) {
      return new Texture2D(png[18] << 8 | png[19], png[22] << 8 | png[23]) { name = name };
    }
  }

  public static class Resources {
    public static Object Load(string path) {
      string file = AppContext.BaseDirectory + "Assets/Resources/" + path + ".png";
      return File.Exists(file) ? Texture2D.FromPng(File.ReadAllBytes(file), path) : null;
    }
  }

  public class WWW {
    byte[] bytes;

    public WWW(string url) {
      // Blocks until the download completes, where Unity's WWW returns at once and loads in the
      // background.
      using (HttpClient client = new HttpClient()) bytes = client.GetByteArrayAsync(url).Result;
    }

    public string text { get { return Encoding.UTF8.GetString(bytes); } }
    public Texture2D texture { get { return Texture2D.FromPng(bytes, null); } }
  }

  public static class Time {
    public static float time, deltaTime;
  }

  public static class Screen {
    public static int width = 480, height = 320;
  }

  public static class SystemInfo {
    public static string operatingSystem = "iPhone OS 7.0";
  }

  public enum TouchPhase { Moved }

  public struct Touch {
    public TouchPhase phase;
    public Vector2 deltaPosition;
  }

  public static class Input {
    public static Touch[] touches = new Touch[0];
    public static int touchCount { get { return touches.Length; } }
    public static Touch GetTouch(int index) { return touches[index]; }
  }

  public static class Application {
    public static string loadedLevelName, openedURL;
    /// <summary>
    /// Only records the name in this stub; Unity also replaces the scene's objects, so here the
    /// previous scene keeps running.
    /// </summary>
    public static void LoadLevel(string name) { loadedLevelName = name; }
    public static void OpenURL(string url) { Debug.Log("OpenURL " + url); openedURL = url; }
  }

  public static class PlayerPrefs {
    static Dictionary<string, object> prefs = new Dictionary<string, object>();
    static T Get<T>(string key, T defaultValue) { object v; return prefs.TryGetValue(key, out v) ? (T)v : defaultValue; }
    public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
    public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
    public static void SetInt(string key, int value) { prefs[key] = value; }
    public static void SetString(string key, string value) { prefs[key] = value; }
    public static void DeleteAll() { prefs.Clear(); }
    /// <summary>
    /// Writes nothing here, so values last only for the process, unlike Unity, which writes them to
    /// disk.
    /// </summary>
    public static void Save() { }
  }

  // Stand-in for Game Center: sign-in succeeds, with the name that the host set.
  public class LocalUser {
    public string userName;
    public bool authenticated;
    public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
  }

  public static class Social {
    public static LocalUser localUser = new LocalUser();
  }

  public static class Debug {
    public static void Log(object message) { Console.WriteLine(message); }
  }

  public static class Random {
    static System.Random random = new System.Random();
    public static int Range(int min, int max) { return random.Next(min, max); }
  }

  public static class GUI {
    internal static Vector2? tap;
    internal static Vector2 origin;
    static Stack<Vector2> origins = new Stack<Vector2>();

    internal static void Push(float x, float y) { origins.Push(origin); origin = new Vector2(origin.x + x, origin.y + y); }
    internal static void Pop() { origin = origins.Pop(); }

    // Records where the texture goes on screen; true when the frame's tap falls there.
    internal static bool Place(Rect r, Texture2D image) {
      r = new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height);
      Host.drawn.Add(new KeyValuePair<Texture2D, Rect>(image, r));
      return tap.HasValue && r.Contains(tap.Value);
    }

    public static void DrawTexture(Rect position, Texture2D image) { Place(position, image); }
    public static bool Button(Rect position, Texture2D image, string style) { return Place(position, image); }
    public static void BeginGroup(Rect position) { Push(position.x, position.y); }
    public static void EndGroup() { Pop(); }
  }

  public class GUILayoutOption { }

  public static class GUILayout {
    public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
    /// <summary>
    /// Returns the position unchanged, where Unity's returns it moved by the user's scrolling.
    /// </summary>
    public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) {
      GUI.Push(-scrollPosition.x, -scrollPosition.y);
      return scrollPosition;
    }
    public static void EndScrollView() { GUI.Pop(); }
    public static void BeginArea(Rect screenRect, Texture2D image = null) { GUI.Push(screenRect.x, screenRect.y); }
    public static void EndArea() { GUI.Pop(); }
    public static void Space(float pixels) { }
    /// <summary>
    /// Each layout button goes at the area's or scroll view's origin at its texture's size; Width
    /// and Space are ignored, so nothing is stacked as Unity's layout would.
    /// </summary>
    public static bool Button(Texture2D image, string style) { return GUI.Place(new Rect(0, 0, image.width, image.height), image); }
  }

  public static class Host {
    internal static List<GameObject> objects = new List<GameObject>();
    // What the last frame's OnGUI drew, in screen coordinates.
    public static List<KeyValuePair<Texture2D, Rect>> drawn = new List<KeyValuePair<Texture2D, Rect>>();
    static List<Routine> routines = new List<Routine>();
    static int frameCount;

    class Routine {
      public MonoBehaviour owner;
      public IEnumerator steps;
      public float wakeAt;
      public int frame;
    }

    public static void Reset() {
      objects.Clear();
      routines.Clear();
      Time.time = 0;
      Application.loadedLevelName = Application.openedURL = null;
    }

    public static void Frame(float deltaTime = 0.02f, Vector2? tap = null) {
      frameCount++;
      Time.deltaTime = deltaTime;
      Time.time += deltaTime;
      foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) {
        if (b.destroyed) continue;
        if (!b.started) {
          b.started = true;
          IEnumerator start = Call(b, "Start") as IEnumerator;
          if (start != null) b.StartCoroutine(start);
        }
        Call(b, "Update");
      }
      foreach (Routine r in routines.ToArray())
        if (r.owner.destroyed) routines.Remove(r);
        else if (r.frame < frameCount && Time.time >= r.wakeAt) Advance(r);
      drawn.Clear();
      GUI.tap = tap;
      foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>()) Call(b, "OnGUI");
      GUI.tap = null;
    }

    // Taps the centre of the index-th place where the last frame drew that texture.
    public static void Tap(string texture, int index = 0) {
      Rect r = drawn.Where(d => d.Key.name == texture).ElementAt(index).Value;
      Frame(0.02f, new Vector2(r.x + r.width / 2, r.y + r.height / 2));
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
      Routine r = new Routine { owner = owner, steps = steps };
      routines.Add(r);
      Advance(r);
    }

    static void Advance(Routine r) {
      if (!r.steps.MoveNext()) {
        routines.Remove(r);
        return;
      }
      WaitForSeconds wait = r.steps.Current as WaitForSeconds;
      r.wakeAt = Time.time + (wait == null ? 0 : wait.seconds);
      r.frame = frameCount;
    }

    internal static object Call(object target, string method, params object[] args) {
      MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
        null, Type.GetTypeArray(args), null);
      return m == null ? null : m.Invoke(target, args);
    }
  }
}
