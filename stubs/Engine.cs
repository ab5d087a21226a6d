// Stand-in for the Unity engine's player loop, so that the game's scripts run outside the engine.
// The host (the example or a test) builds a scene with GameObjects and runs it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>What a player would see or hear that has no other place here, a line each.</summary>
        public static readonly List<string> Log = new List<string>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static double time, realtime;
        internal static string activeScene = "", sceneToLoad;
        static int frame;
        static HashSet<string> pressed = new HashSet<string>(), nextPressed = new HashSet<string>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(double due, Object owner, Action call)> timers = new List<(double, Object, Action)>();
        static readonly List<Object> doomed = new List<Object>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double time, realtime;
        }

        /// <summary>The objects of the scene, in the order they joined it.</summary>
        public static IReadOnlyList<GameObject> Objects => scene;

        /// <summary>Runs one frame of deltaTime seconds of real time.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            (pressed, nextPressed) = (nextPressed, pressed);
            nextPressed.Clear();
            Time.deltaTime = deltaTime * Time.timeScale;
            time += Time.deltaTime;
            realtime += deltaTime;

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Send("Start");
                }
            }
            Physics2D.Simulate(Time.deltaTime);
            // Only Start and Update are sent: unlike Unity, this stub never sends FixedUpdate or
            // LateUpdate, and physics steps once per frame by the scaled delta rather than on a
            // fixed timestep.
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) b.Send("Update");
            }
            foreach (Routine r in routines.ToList())
            {
                if (Due(r)) Resume(r);
            }
            foreach (var timer in timers.Where(t => time >= t.due - 1e-6).ToList())
            {
                timers.Remove(timer);
                if (!timer.owner.destroyed) timer.call();
            }
            foreach (Object o in doomed.ToList()) Remove(o);
            doomed.Clear();

            // A loaded scene starts empty here: the old objects go and nothing is built for the
            // new one, whereas Unity loads the scene's objects.
            if (sceneToLoad != null)
            {
                Clear();
                activeScene = sceneToLoad;
                Log.Add($"scene {sceneToLoad} loaded");
                sceneToLoad = null;
            }

            bool Due(Routine r)
            {
                // Routines of destroyed objects are already gone (Remove); a deactivated object stops its own.
                if (!r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    return false;
                }
                // Only the two wait types are timed. Any other yielded value, a nested IEnumerator
                // included, resumes next frame, whereas Unity waits for a nested routine to
                // finish.
                return r.frame < frame && r.body.Current switch
                {
                    WaitForSecondsRealtime w => realtime - r.realtime >= w.seconds - 1e-6,
                    WaitForSeconds w => time - r.time >= w.seconds - 1e-6,
                    _ => true,
                };
            }
        }

        /// <summary>An empty scene, time 0, timeScale 1, nothing pressed and an empty log.</summary>
        public static void Reset()
        {
            Clear();
            Log.Clear();
            pressed.Clear();
            nextPressed.Clear();
            time = realtime = 0;
            frame = 0;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            activeScene = "";
            sceneToLoad = null;
            Physics2D.Clear();
        }

        /// <summary>Presses a control for the next Step only: a binding path such as
        /// "&lt;Keyboard&gt;/space", or a KeyCode name such as "JoystickButton0".</summary>
        public static void Press(string control) => nextPressed.Add(control);

        internal static bool IsPressed(string control) => pressed.Contains(control);

        /// <summary>Sets a serialized field, private ones too, as the Inspector does.</summary>
        public static void Set(Object target, string field, object value)
        {
            FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new ArgumentException($"{target.GetType().Name} has no field {field}");
            if (f.FieldType == typeof(LayerMask) && value is int mask) value = (LayerMask)mask;
            else if (f.FieldType.IsPrimitive && value is IConvertible) value = Convert.ChangeType(value, f.FieldType);
            f.SetValue(target, value);
        }

        /// <summary>A GameObject outside the scene, never updated or found, to Instantiate from.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            scene.Remove(prefab);
            return prefab;
        }

        internal static void Write(FormattableString line) => Log.Add(FormattableString.Invariant(line));

        static List<MonoBehaviour> Behaviours() =>
            scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) =>
            Resume(new Routine { owner = owner, body = body });

        static void Resume(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            (r.frame, r.time, r.realtime) = (frame, time, realtime);
            if (!routines.Contains(r)) routines.Add(r);
        }

        internal static void Later(float delay, Object owner, Action call) => timers.Add((time + delay, owner, call));

        internal static void Destroy(Object obj, float delay)
        {
            if (delay > 0) Later(delay, obj, () => doomed.Add(obj));
            else doomed.Add(obj);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent here, though Unity calls both on destruction.
        /// </summary>
        static void Remove(Object obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList()) Remove(child.gameObject);
                foreach (Component c in g.components) c.destroyed = true;
                scene.Remove(g);
                routines.RemoveAll(r => r.owner.gameObject == g);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                routines.RemoveAll(r => r.owner == c);
            }
        }

        static void Clear()
        {
            foreach (GameObject g in scene.ToList()) Remove(g);
            routines.Clear();
            timers.Clear();
            doomed.Clear();
        }

        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // References to the original's own parts are pointed at the copy's.
            var parts = new Dictionary<object, object>(ReferenceEqualityComparer.Instance)
            {
                [original] = copy,
                [original.transform] = copy.transform,
            };
            var made = new List<(Component from, Component to)>();
            // Only the original's own components are copied, not its child objects, which Unity
            // would clone too. The copy is active even if the original is not.
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var to = (Component)Activator.CreateInstance(c.GetType(), true);
                to.gameObject = copy;
                copy.components.Add(to);
                parts[c] = to;
                made.Add((c, to));
            }
            foreach (var (from, to) in made)
            {
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every field is copied, private non-serialized ones too, and lists or arrays
                    // are shared rather than cloned. Unity copies only serialized fields and gives
                    // the copy its own.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(from);
                        f.SetValue(to, value != null && parts.TryGetValue(value, out object part) ? part : value);
                    }
                }
            }
            foreach (MonoBehaviour b in made.Select(m => m.to).OfType<MonoBehaviour>())
            {
                b.started = false;
                b.Awaken();
            }
            return copy;
        }
    }
}
