// Stand-in for the Unity engine's player loop (not Unity): the host registers and loads levels, keeps
// prefabs out of the running scene and runs frames in real time; the scripts get Awake, Start, Update,
// OnDestroy and OnCollisionEnter as in Unity, plus Time, Input, Application, PlayerPrefs, WWW and
// coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameSeconds = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> scripts = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double origin = -1, lastFrame;
        static bool building;
        internal static string pendingLevel;

        /// <summary>Registers the builder that Application.LoadLevel(name) runs.</summary>
        public static void RegisterLevel(string name, Action build) { levels[name] = build; }

        /// <summary>Clears the scene and the clock: the next frame is frame 1.</summary>
        public static void Reset()
        {
            objects.Clear(); scripts.Clear(); toDestroy.Clear(); coroutines.Clear(); contacts.Clear();
            origin = -1;
            Time.frameCount = 0;
            Time.time = 0;
            pendingLevel = null;
        }

        /// <summary>Destroys the current objects and builds the level; Awake runs once it is built.</summary>
        public static void LoadLevel(string name)
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            Application.loadedLevelName = name;
            building = true;
            try { levels[name](); }
            finally { building = false; }
            foreach (Component c in scripts.ToArray()) Awake(c);
        }

        /// <summary>Keeps an object and its children out of the running scene, as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>())
            {
                t.gameObject.inScene = false;
                objects.Remove(t.gameObject);
                scripts.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return go;
        }

        public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Frame(); }

        public static void RunSeconds(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            while (clock.Elapsed.TotalSeconds < end) Frame();
        }

        /// <summary>Runs frames until the condition holds or the seconds run out; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = clock.Elapsed.TotalSeconds + maxSeconds;
            while (!condition() && clock.Elapsed.TotalSeconds < end) Frame();
            return condition();
        }

        /// <summary>One frame, at about FrameSeconds after the last one.</summary>
        public static void Frame()
        {
            double wait = lastFrame + FrameSeconds - clock.Elapsed.TotalSeconds;
            if (origin >= 0 && wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            double now = clock.Elapsed.TotalSeconds;
            if (origin < 0) origin = now - FrameSeconds;
            Time.deltaTime = Time.frameCount == 0 ? FrameSeconds : (float)(now - lastFrame);
            Time.time = (float)(now - origin);
            Time.frameCount++;
            lastFrame = now;
            Input.BeginFrame();

            for (int i = 0; i < scripts.Count; i++)
            {
                Component c = scripts[i];
                if (c.started || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                Awake(c);
                c.started = true;
                Call(c, "Start");
            }
            DestroyPending();
            foreach (Component c in scripts.ToArray())
                if (c.started && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "Update");

            // This stub checks collisions after Update, whereas Unity runs physics and
            // OnCollisionEnter in its fixed step before Update.
            Collide();
            foreach (var co in coroutines.ToArray())
            {
                // This stub ends a coroutine only when its owner is destroyed, whereas Unity also
                // stops an object's coroutines when the object is deactivated.
                if (co.owner.destroyed) coroutines.Remove(co);
                else if (!(co.routine.Current is WWW w && !w.isDone) && !Step(co.routine)) coroutines.Remove(co);
            }
            DestroyPending();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        /// <summary>A script added while the game runs wakes at once; one added while a level is built wakes once it is built.</summary>
        internal static void Added(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            // As Unity's serializer does, public strings, arrays and lists start empty rather than null.
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(c) != null || f.IsInitOnly) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            if (!c.gameObject.inScene) return;
            scripts.Add(c);
            if (!building && c.gameObject.activeInHierarchy) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Call(c, "Awake");
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (Step(routine)) coroutines.Add((owner, routine));
        }

        static bool Step(IEnumerator routine)
        {
            try { return routine.MoveNext(); }
            catch (Exception e) { Report(e); return false; }
        }

        /// <summary>Calls a lifecycle method by name, private ones too; an exception is printed and the frame goes on.</summary>
        static void Call(Component c, string name, object argument = null)
        {
            if (!methods.TryGetValue((c.GetType(), name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = c.GetType(); t != null && list.Count == 0; t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
                methods[(c.GetType(), name)] = found = list.OrderByDescending(m => m.GetParameters().Length).ToArray();
            }
            if (found.Length == 0) return;
            MethodInfo method = found[0];
            try { method.Invoke(c, method.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        static void Report(Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.WriteLine($"{e.GetType().Name}: {e.Message} {where}");
        }

        /// <summary>Objects whose collider boxes (position ± localScale/2) begin to overlap get OnCollisionEnter.</summary>
        static void Collide()
        {
            // In this stub, any two colliders can meet, as axis-aligned boxes sized by localScale
            // with rotation ignored. Unity needs a Rigidbody on one side and uses the real
            // collider shapes.
            Collider[] colliders = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => !c.destroyed).ToArray();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject) continue;
                    if (!Overlap(a.transform, b.transform)) { contacts.Remove((a, b)); continue; }
                    if (!contacts.Add((a, b))) continue;
                    foreach (Component s in a.gameObject.components.OfType<MonoBehaviour>().ToArray()) Call(s, "OnCollisionEnter", new Collision { collider = b });
                    foreach (Component s in b.gameObject.components.OfType<MonoBehaviour>().ToArray()) Call(s, "OnCollisionEnter", new Collision { collider = a });
                }
        }

        static bool Overlap(Transform a, Transform b)
        {
            for (int i = 0; i < 3; i++)
                if (Math.Abs(a.position[i] - b.position[i]) >= (a.localScale[i] + b.localScale[i]) / 2) return false;
            return true;
        }

        /// <summary>What was destroyed in Start is gone before the first Update; the rest at the end of the frame.</summary>
        static void DestroyPending()
        {
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
        }

        internal static void Destroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                // Every OnDestroy runs while the object's components are all still there.
                foreach (Component c in go.components) if (c.awoken) Call(c, "OnDestroy");
                foreach (Component c in go.components) { c.destroyed = true; scripts.Remove(c); }
                go.transform.parent = null;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c.awoken) Call(c, "OnDestroy");
                scripts.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Clones the object with its children, components and field values: lists and arrays are copied,
        /// and references to objects inside the cloned hierarchy point at the clones. Scripts keep their
        /// public fields, as Unity serializes them; the rest start fresh.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Transform[] originals = original.GetComponentsInChildren<Transform>();
            foreach (Transform t in originals)
            {
                GameObject source = t.gameObject;
                GameObject clone = new GameObject(source == original ? source.name + "(Clone)" : source.name, false) { tag = source.tag };
                clone.SetActive(source.activeSelf);
                map[source] = clone;
                map[t] = clone.transform;
                foreach (Component c in source.components)
                    if (!(c is Transform)) { Component copy = (Component)Activator.CreateInstance(c.GetType(), true); clone.Attach(copy); map[c] = copy; }
            }
            foreach (Transform t in originals)
            {
                Transform copy = (Transform)map[t];
                if (t != original.transform) copy.parent = (Transform)map[t.parent];
                copy.localPosition = t.localPosition;
                copy.localRotation = t.localRotation;
                copy.localScale = t.localScale;
            }
            GameObject root = (GameObject)map[original];
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (Transform t in originals)
                foreach (Component c in t.gameObject.components)
                    if (!(c is Transform)) CopyFields(c, map[c], map);
            foreach (Transform t in originals)
            {
                GameObject clone = (GameObject)map[t.gameObject];
                Register(clone);
                foreach (Component c in clone.components) Added(c);
            }
            return root;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
#pragma warning disable SYSLIB0050 // the NotSerialized flag marks the stand-in's own bookkeeping fields
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && (f.IsPublic || t.Namespace == "UnityEngine")) f.SetValue(to, Map(f.GetValue(from), map));
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            // Any other reference value is shared with the original, whereas Unity copies the
            // fields of serializable classes by value.
            return value;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>1 in the first frame's Update.</summary>
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// This stub has only these two keys; Unity's KeyCode covers every key.
    /// </summary>
    public enum KeyCode { Tab = 9, Escape = 27 }

    /// <summary>Buttons and keys read from the terminal's keys without blocking, or pressed by the host; each is down for one frame.</summary>
    public static class Input
    {
        static HashSet<string> down = new HashSet<string>(), pending = new HashSet<string>();

        /// <summary>"Left Button", "Right Button", "Up Button" or "Down Button", down in the next frame.</summary>
        public static void PressButton(string buttonName) { pending.Add(buttonName); }
        public static void PressKey(KeyCode key) { pending.Add(key.ToString()); }

        /// <summary>
        /// An unknown button name gives false in this stub, whereas Unity throws when the button is
        /// not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

        internal static void BeginFrame()
        {
            down = pending;
            pending = new HashSet<string>();
            if (Console.IsInputRedirected) return;
            while (Console.KeyAvailable)
            {
                switch (Console.ReadKey(true).Key)
                {
                    case ConsoleKey.LeftArrow: down.Add("Left Button"); break;
                    case ConsoleKey.RightArrow: down.Add("Right Button"); break;
                    case ConsoleKey.UpArrow: down.Add("Up Button"); break;
                    case ConsoleKey.DownArrow: down.Add("Down Button"); break;
                    case ConsoleKey.Tab: down.Add(KeyCode.Tab.ToString()); break;
                    case ConsoleKey.Escape: down.Add(KeyCode.Escape.ToString()); break;
                }
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        /// <summary>A setting; the default folder ships with Resources/trackInfoJSONStrings/.</summary>
        public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Assets");

        /// <summary>Loads the level at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
    }

    /// <summary>Kept in a JSON file at FilePath (a setting), so values last from run to run.</summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedPath != FilePath)
                {
                    values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                    loadedPath = FilePath;
                }
                return values;
            }
        }

        public static string GetString(string key) { return Values.TryGetValue(key, out string v) ? v : string.Empty; }
        public static int GetInt(string key) { return int.TryParse(GetString(key), out int n) ? n : 0; }

        /// <summary>
        /// This stub writes the file on every set, whereas Unity saves PlayerPrefs to disk on quit
        /// or when PlayerPrefs.Save is called.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>A real HTTP GET; error is null on success and the failure otherwise.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public readonly string url;
        public string text, error;
        volatile bool done;
        public bool isDone => done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.GetAsync(url);
                    text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }
    }

    public class Collider : Component { }

    public class Collision
    {
        public Collider collider;
    }
}
