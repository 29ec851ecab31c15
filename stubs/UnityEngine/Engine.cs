// A stand-in for the Unity engine: the frame loop, messages, copies, scenes and the host's hooks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host side of the stand-in: what the start uses to build scenes, feed input and run frames.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        internal static bool building, buildingAssets;
        internal static int frameCount, activeScene = -1, pendingScene = -1;
        static float fixedAccumulator;
        static readonly Dictionary<(Type, string), Action<MonoBehaviour, object>> messageCache = new Dictionary<(Type, string), Action<MonoBehaviour, object>>();

        /// <summary>Lines the screen shows once: sounds started and addresses opened.</summary>
        public static readonly List<string> Events = new List<string>();
        public static readonly string[] Layers = new string[32];
        public static readonly HashSet<string> KeysHeld = new HashSet<string>();
        internal static readonly HashSet<string> keysHeldLastFrame = new HashSet<string>();
        public static Vector2 MouseDelta;
        public static float Scroll;
        public static bool QuitRequested;

        public static IReadOnlyList<GameObject> SceneObjects => sceneObjects;

        public static void RegisterScene(int buildIndex, Action builder) => sceneBuilders[buildIndex] = builder;

        /// <summary>Objects made inside this call are assets (prefabs): outside the scene, sent no message.</summary>
        public static GameObject Asset(Func<GameObject> make)
        {
            bool was = buildingAssets;
            buildingAssets = true;
            try { return make(); }
            finally { buildingAssets = was; }
        }

        public static void LoadSceneNow(int buildIndex)
        {
            pendingScene = -1;
            foreach (GameObject go in sceneObjects.ToArray())
                if (go.transform.parent == null) go.DestroyTree();
            sceneObjects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            fixedAccumulator = 0;
            activeScene = buildIndex;
            building = true;
            try { sceneBuilders[buildIndex](); }
            finally { building = false; }
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Send(mb, "Start");
                }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours())
                    if (mb.started && Runs(mb)) Send(mb, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = FrameTime * Time.timeScale;
            }

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runs(mb)) Send(mb, "Update");

            foreach (var invoke in invokes.ToArray())
                if (Time.time >= invoke.at - 1e-5f && invokes.Remove(invoke) && invoke.owner)
                    Send(invoke.owner, invoke.method);

            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
                if (co.lastStepFrame != frameCount && co.Ready()) co.Step();
                if (co.done) coroutines.Remove(co);
            }

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runs(mb)) Send(mb, "LateUpdate");

            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object o in batch) Object.DestroyImmediate(o);
            }

            keysHeldLastFrame.Clear();
            keysHeldLastFrame.UnionWith(KeysHeld);
            MouseDelta = new Vector2(0, 0);
            Scroll = 0;

            if (pendingScene >= 0) LoadSceneNow(pendingScene);
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToArray();

        internal static void RegisterComponent(Component c) => components.Add(c);

        internal static bool IsUiType(Type type) =>
            type == typeof(Canvas) || type == typeof(CanvasGroup) || typeof(UnityEngine.UI.Graphic).IsAssignableFrom(type)
            || type == typeof(UnityEngine.UI.Button) || type == typeof(UnityEngine.UI.CanvasScaler);

        /// <summary>Awake on the first activation, then OnEnable when enabled.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled) Send(mb, "OnEnable");
        }

        internal static void Send(MonoBehaviour target, string message, object argument = null)
        {
            Action<MonoBehaviour, object> call = FindMessage(target.GetType(), message);
            if (call == null) return;
            try
            {
                call(target, argument);
            }
            catch (Exception e)
            {
                Report(target, message, e);
            }
        }

        /// <summary>The message method, by name, made into a call once for each type.</summary>
        static Action<MonoBehaviour, object> FindMessage(Type type, string message)
        {
            if (messageCache.TryGetValue((type, message), out var found)) return found;
            MethodInfo method = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            if (method != null)
            {
                var target = Expression.Parameter(typeof(MonoBehaviour));
                var argument = Expression.Parameter(typeof(object));
                var parameters = method.GetParameters().Select(p => Expression.Convert(argument, p.ParameterType));
                found = Expression.Lambda<Action<MonoBehaviour, object>>(
                    Expression.Call(Expression.Convert(target, type), method, parameters), target, argument).Compile();
            }
            return messageCache[(type, message)] = found;
        }

        internal static void Report(MonoBehaviour target, string message, Exception e)
        {
            string where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.Error.WriteLine($"{e.GetType().Name} in {target.GetType().Name}.{message}: {e.Message} {where}");
        }

        // Instantiate: the tree copied, fields copied, references inside the tree pointed at the copies.
        internal static Object Copy(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building, wasAssets = buildingAssets;
            building = true;
            buildingAssets = false;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            finally
            {
                building = wasBuilding;
                buildingAssets = wasAssets;
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            if (!building && copy.activeInHierarchy) copy.ActivationChanged(true);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            if (source.transform is RectTransform sourceRect) copy.AddComponent<RectTransform>();
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) ((RectTransform)t).sizeDelta = r.sizeDelta;
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                RegisterComponent(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(t, false);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).EnabledSilently = b.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too, unless they are [NonSerialized] or readonly;
                    // Unity's Instantiate copies only serialized fields (public or
                    // [SerializeField]) and leaves the rest at their initial values.
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array clone = (Array)array.Clone();
                for (int i = 0; i < clone.Length; i++) clone.SetValue(Remap(clone.GetValue(i), map), i);
                return clone;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList clone = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) clone.Add(Remap(item, map));
                return clone;
            }
            // Other values, such as arrays or lists of non-Object items and class instances, are
            // shared with the original by reference; Unity gives the clone its own copy of
            // serialized ones.
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Set by Engine.Frame to the fixed FrameTime times timeScale, not measured as in Unity;
        /// time advances by that step each frame.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at true here; Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Only records the address in Engine.Events; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Events.Add("url: " + url);
        /// <summary>
        /// Only sets the flag that Engine.Run checks; Unity closes the player.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        /// <summary>
        /// Both go to standard error as plain text, not to Unity's console.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        /// <summary>
        /// Empty, unlike Unity, which draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Empty, unlike Unity, which draws the shape in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        /// <summary>
        /// Only stored; Unity locks or hides the real cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped; Unity keeps it in a header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped; Unity keeps them in min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ColorUsageAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped; Unity keeps them in showAlpha and hdr.
        /// </summary>
        public ColorUsageAttribute(bool showAlpha, bool hdr) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type m_Type;
        public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Only records the index; the scene loads at the end of Engine.Frame, and an unregistered
        /// index throws KeyNotFoundException there, where Unity logs an error.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
