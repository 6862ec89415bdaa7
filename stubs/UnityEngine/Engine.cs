// A plain stand-in for the Unity engine: the host's side of it. It keeps the world of objects,
// builds the scenes the host registers, and runs the frames: messages, coroutines, triggers and
// animation events, as shared/ENGINE.md sets out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool stopped;
            public int frame;
            public double due;
        }

        class Pending
        {
            public Animator anim;
            public double due;
            public string function, param;
        }

        //The keys the host holds down
        public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> keysNow = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Pending> animations = new List<Pending>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static bool building, inFrame;
        static string pendingScene;
        static int frame;
        internal static double time, unscaledTime;
        internal static string activeScene;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static IEnumerable<GameObject> Objects => objects.Where(o => o.activeInHierarchy).ToList();

        //Starts again from nothing: every object gone
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                DestroyNow(go);
            }
            routines.Clear();
            animations.Clear();
            doomed.Clear();
            touching.Clear();
            Held.Clear();
            keysNow.Clear();
            keysBefore.Clear();
            pendingScene = activeScene = null;
            Time.timeScale = 1;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60); i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            inFrame = true;
            frame++;
            keysBefore = keysNow;
            keysNow = new HashSet<KeyCode>(Held);
            time += Time.deltaTime;
            unscaledTime += Time.unscaledDeltaTime;

            foreach (MonoBehaviour mb in Behaviours(false))
            {
                if (!mb.started && mb.gameObject.activeInHierarchy && mb.enabled)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame here, before Update, and not at all
                // while timeScale is 0 or below, whereas Unity runs it on its own fixed time step,
                // zero or more times per frame.
                Each("FixedUpdate");
                Triggers();
            }
            Each("Update");
            StepRoutines();
            StepAnimations();
            inFrame = false;

            foreach (GameObject go in doomed.ToList())
            {
                DestroyNow(go);
            }
            doomed.Clear();
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
        }

        #region OBJECTS
        internal static void Add(GameObject go) => objects.Add(go);

        static IEnumerable<MonoBehaviour> Behaviours(bool started)
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(mb => !started || mb.started).ToList();
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours(true))
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message, null);
                }
            }
        }

        internal static List<Component> FindAll(Type type)
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToList();
        }

        //Awake once, then OnEnable
        internal static void Wake(MonoBehaviour mb)
        {
            if (building || mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable", null);
            }
        }

        static void WakeObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!building && was != go.activeInHierarchy)
            {
                Spread(go, true, was);
            }
        }

        static void Spread(GameObject go, bool root, bool was)
        {
            if (!root && !go.activeSelf)
            {
                return;
            }
            if (was)
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.awoken && mb.enabled)
                    {
                        Call(mb, "OnDisable", null);
                    }
                    StopCoroutines(mb);
                }
                animations.RemoveAll(p => p.anim.gameObject == go);
            }
            else
            {
                WakeObject(go);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Spread(child.gameObject, false, was);
            }
        }

        internal static void Destroy(Object obj)
        {
            // Destroying a component here marks its whole GameObject for removal, unlike Unity,
            // which removes only that component and leaves the object.
            doomed.Add(obj as GameObject ?? ((Component)obj).gameObject);
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            routines.RemoveAll(r => r.owner.gameObject == go);
            animations.RemoveAll(p => p.anim.gameObject == go);
            objects.Remove(go);
        }

        //Copies the object, its children and components; references inside the original point at
        //the copy's own, assets and outside objects stay shared
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent);
            if (copy.activeInHierarchy)
            {
                Spread(copy, true, false);
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, active = source.active };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied here as well as public ones, unlike Unity, which
                    // copies only public or [SerializeField] fields when it instantiates, so there
                    // a private field keeps the value its initializer gives.
                    if (!f.IsNotSerialized && !f.IsInitOnly)
                    {
                        f.SetValue(copy, Clone(f.GetValue(source), map));
                    }
                }
            }
        }

        static object Clone(object value, Dictionary<object, object> map)
        {
            if (value is null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mine) ? mine : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Clone(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(Clone(item, map));
                }
                return copy;
            }
            if (type.IsSerializable && type.Assembly != typeof(object).Assembly && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            //What Unity does not serialize is not copied
            return null;
        }
        #endregion

        #region MESSAGES
        static MethodInfo Find(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo[] all = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                    found = all.FirstOrDefault(m => m.GetParameters().Length == args) ?? all.FirstOrDefault();
                }
                methods[(type, name, args)] = found;
            }
            return found;
        }

        static void Call(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault());
        }

        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                Call(mb, name, arg);
            }
        }
        #endregion

        #region COROUTINES
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.gameObject.name + "' is inactive!");
                return null;
            }
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.Where(r => r.owner == (object)owner))
            {
                r.stopped = true;
            }
            routines.RemoveAll(r => r.stopped);
        }

        static void Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more || r.stopped)
            {
                r.stopped = true;
                routines.Remove(r);
                return;
            }
            r.frame = frame;
            // Only a WaitForSeconds yield delays the routine; any other yielded value, including
            // another IEnumerator or the Coroutine that StartCoroutine returns, resumes it on the
            // next frame, so yielding a nested routine does not wait for it to finish as it does
            // in Unity.
            r.due = r.body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        static void StepRoutines()
        {
            foreach (Routine r in routines.ToList())
            {
                if (!r.stopped && r.frame < frame && time >= r.due - 1e-4)
                {
                    Advance(r);
                }
            }
        }
        #endregion

        #region ANIMATION AND PHYSICS
        internal static void Animate(Animator anim, string trigger)
        {
            animations.RemoveAll(p => p.anim == anim);
            double now = anim.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledTime : time;
            foreach (var e in anim.runtimeAnimatorController.events.Where(e => e.trigger == trigger))
            {
                animations.Add(new Pending { anim = anim, due = now + e.time, function = e.function, param = e.param });
            }
        }

        static void StepAnimations()
        {
            foreach (Pending p in animations.ToList())
            {
                double now = p.anim.updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledTime : time;
                if (animations.Contains(p) && now >= p.due - 1e-4)
                {
                    animations.Remove(p);
                    p.anim.gameObject.SendMessage(p.function, p.param);
                }
            }
        }

        //Each object's scripts hear of a collider that begins to overlap its own
        static void Triggers()
        {
            // Only OnTriggerEnter2D is sent: a pair that stops overlapping just drops out of
            // touching, with no OnTriggerExit2D or OnTriggerStay2D, unlike Unity, which sends
            // both.
            List<Collider2D> colliders = FindAll(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    if (colliders[i].Overlaps(colliders[j]) && now.Add(pair) && !touching.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }
        #endregion

        #region SCENES
        internal static void LoadScene(string name)
        {
            if (inFrame)
            {
                pendingScene = name;
            }
            else
            {
                Load(name);
            }
        }

        //Every object not kept goes, then the scene is built and woken in the order it was made
        static void Load(string name)
        {
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => !o.kept && o.transform.parent is null).ToList())
            {
                DestroyNow(go);
            }
            activeScene = name;
            int first = objects.Count;
            building = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (go.activeInHierarchy)
                {
                    WakeObject(go);
                }
            }
        }
        #endregion
    }
}
