// A plain stand-in for the Unity engine, which is not here: only the members that the scripts in
// src/ call, and the player loop (Engine) that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public virtual string name { get; set; }

    /// <summary>
    /// Unlike Unity, the copy keeps the original's name without "(Clone)", which the tests' lookups
    /// by name such as "Number" depend on.
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        var copy = Copy(original);
        Engine.roots.Add(copy);
        return copy;
    }

    static GameObject Copy(GameObject original)
    {
        var copy = new GameObject(original.name);
        // The first component, the Transform, is skipped because the new object has its own. The
        // clone therefore starts at default position and scale, unlike Unity, which copies the
        // original's transform values.
        copy.components.AddRange(original.components.Skip(1).Select(c => c.Clone()));
        copy.components.ForEach(c => c.gameObject = copy);
        foreach (var child in original.transform.children) Copy(child.gameObject).transform.SetParent(copy.transform);
        return copy;
    }

    /// <summary>
    /// Unlike Unity, which can destroy any Object including a component, this stub casts to
    /// GameObject, so passing a component throws. A destroyed object is only detached from the
    /// tree.
    /// </summary>
    public static void Destroy(Object obj, float t) => Engine.doomed.Add(((GameObject)obj, Engine.time + t));
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public string tag;
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.All().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Transform parent;
    internal readonly List<Transform> children = new List<Transform>();

    public void SetParent(Transform p)
    {
        Detach();
        (parent = p).children.Add(this);
    }

    internal void Detach()
    {
        if (parent == null) Engine.roots.Remove(gameObject);
        else parent.children.Remove(this);
    }

    public Transform GetChild(int index) => children[index];
    /// <summary>
    /// Unlike Unity, which also accepts a path such as "a/b", this matches only the name of a
    /// direct child.
    /// </summary>
    public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
}

public class MonoBehaviour : Component
{
    internal bool started;
    readonly Dictionary<IEnumerator, double> routines = new Dictionary<IEnumerator, double>();

    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public void StartCoroutine(IEnumerator routine)
    {
        routines[routine] = Engine.time;
        Step(routine);
    }

    public void StopAllCoroutines() => routines.Clear();

    internal void Resume()
    {
        foreach (var routine in routines.Keys.ToList())
        {
            if (routines.TryGetValue(routine, out var due) && due <= Engine.time) Step(routine);
        }
    }

    void Step(IEnumerator routine)
    {
        if (routine.MoveNext() && routines.ContainsKey(routine))
            routines[routine] = Engine.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        else routines.Remove(routine);
    }
}

public class Animator : Component
{
    public Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetFloat(string key, float value) => parameters[key] = value;
    public void SetBool(string key, bool value) => parameters[key] = value;
    internal override Component Clone() => new Animator { parameters = new Dictionary<string, object>(parameters) };
}

public class Sprite : Object { }

public class WaitForSeconds(float seconds)
{
    public readonly float seconds = seconds;
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
}

public struct Color(float r, float g, float b, float a)
{
    public float r = r, g = g, b = b, a = a;
    public override string ToString() => $"({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static float value => (float)random.NextDouble();
    public static int Range(int min, int max) => random.Next(min, max);

    public static Vector2 insideUnitCircle
    {
        get
        {
            Vector2 v;
            do v = new Vector2(value * 2 - 1, value * 2 - 1); while (v.x * v.x + v.y * v.y > 1);
            return v;
        }
    }
}

// Sprites are the images in Resources/ beside the program; prefabs are handed in by the scene loader.
public static class Resources
{
    public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

    public static T Load<T>(string path) where T : Object =>
        prefabs.TryGetValue(path, out var prefab) ? (T)prefab
        : File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new Sprite { name = path } as T : null;
}

public static class Screen
{
    public static int width, height;
    public static bool fullScreen;
    public static void SetResolution(int w, int h, bool fullscreen) => (width, height, fullScreen) = (w, h, fullscreen);
}

// Kept in a file in the working directory, read when a scene loads and written when the application quits.
public static class PlayerPrefs
{
    const string file = "PlayerPrefs.txt";
    static Dictionary<string, float> prefs;
    public static float GetFloat(string key) => prefs.GetValueOrDefault(key);
    public static void SetFloat(string key, float value) => prefs[key] = value;

    internal static void Read() => prefs = !File.Exists(file) ? new Dictionary<string, float>()
        : File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1]));

    internal static void Write() => File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
}

// Awake on every script at load; each frame, Start before a script's first Update, Update, the
// coroutines whose wait is over, then the timed Destroys.
public static class Engine
{
    internal static double time;
    internal static List<GameObject> roots = new List<GameObject>();
    internal static readonly List<(GameObject obj, double at)> doomed = new List<(GameObject, double)>();

    public static IEnumerable<GameObject> All() => roots.ToList().SelectMany(Tree);
    static IEnumerable<GameObject> Tree(GameObject g) => g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)).Prepend(g);
    static List<MonoBehaviour> Scripts() => All().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

    public static void Load(params GameObject[] scene)
    {
        time = 0;
        doomed.Clear();
        roots = scene.ToList();
        PlayerPrefs.Read();
        Scripts().ForEach(s => s.Send("Awake"));
    }

    public static void Frame()
    {
        time += 1 / 60.0;
        var scripts = Scripts();
        foreach (var s in scripts.Where(s => !s.started))
        {
            s.started = true;
            s.Send("Start");
        }
        scripts.ForEach(s => s.Send("Update"));
        scripts.ForEach(s => s.Resume());
        foreach (var d in doomed.Where(d => d.at <= time).ToList())
        {
            doomed.Remove(d);
            d.obj.transform.Detach();
        }
    }

    public static void Play(double seconds)
    {
        for (var end = time + seconds; time < end;) Frame();
    }

    public static void Quit()
    {
        Scripts().ForEach(s => s.Send("OnApplicationQuit"));
        PlayerPrefs.Write();
    }
}
