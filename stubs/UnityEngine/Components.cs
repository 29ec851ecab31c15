// A stand-in for the Unity engine: cameras, sound, animation, materials, UI, input and text, keeping
// the state that the scripts set and read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float aspect = 16f / 9f;

        public static Camera main =>
            Engine.components.OfType<Camera>().FirstOrDefault(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (Math.Abs(halfHeight) < 1e-6f) halfHeight = 1e-6f;
            return new Vector3(0.5f + local.x / (2 * halfHeight * aspect), 0.5f + local.y / (2 * halfHeight), local.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            playing = true;
            if (clip) Engine.Events.Add("sound: " + clip.name);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip)
        {
            if (enabled && gameObject.activeInHierarchy && clip) Engine.Events.Add("sound: " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string state;

        public void SetBool(string name, bool value) => bools[name] = value;
        public void Play(string stateName) => state = stateName;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
        }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : Color.black;
    }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] Material instance;

        public Material material => instance ??= sharedMaterial != null ? new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" } : new Material();
    }

    public class Texture2D : Object
    {
    }

    public class Sprite : Object
    {
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        [SerializeField] float alphaValue = 1f;

        public float alpha
        {
            get => alphaValue;
            set => alphaValue = Mathf.Clamp01(value);
        }
    }

    public enum KeyCode { A, C, D, E, K, Q, S, W, Space, Escape, LeftShift, LeftControl, Mouse0, Mouse1, Mouse2 }

    /// <summary>The legacy input manager, read from the keys and mouse the host sets.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.KeysHeld.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetKey(key) && !Engine.keysHeldLastFrame.Contains(key.ToString());
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static float GetAxis(string axisName)
        {
            float Pair(KeyCode minus, KeyCode plus) => (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.A, KeyCode.D);
                case "Vertical": return Pair(KeyCode.S, KeyCode.W);
                case "Mouse X": return Engine.MouseDelta.x;
                case "Mouse Y": return Engine.MouseDelta.y;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot currentSnapshot;
        public override string ToString() => name + " (snapshot " + (currentSnapshot ? currentSnapshot.name : "none") + ")";
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer) audioMixer.currentSnapshot = this;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class CanvasScaler : Behaviour
    {
        public float dynamicPixelsPerUnit = 1f;
    }

    public class GraphicRaycaster : Behaviour
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public readonly Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.InputSystem
{
    public class ButtonControl
    {
        internal readonly string key;
        internal ButtonControl(string key) { this.key = key; }
        public bool isPressed => Engine.KeysHeld.Contains(key);
        public bool wasPressedThisFrame => isPressed && !Engine.keysHeldLastFrame.Contains(key);
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(string key) : base(key) { }
    }

    public class AxisControl
    {
        readonly float sign;
        internal AxisControl(float sign) { this.sign = sign; }
        public float value => Math.Max(0, Engine.Scroll * sign);
    }

    public class DeltaControl
    {
        public AxisControl up { get; } = new AxisControl(1);
        public AxisControl down { get; } = new AxisControl(-1);
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public KeyControl tKey { get; } = new KeyControl("T");
        public KeyControl fKey { get; } = new KeyControl("F");
        public KeyControl vKey { get; } = new KeyControl("V");
        public KeyControl xKey { get; } = new KeyControl("X");
        public KeyControl spaceKey { get; } = new KeyControl("Space");
        public KeyControl digit1Key { get; } = new KeyControl("1");
        public KeyControl digit2Key { get; } = new KeyControl("2");
        public KeyControl digit3Key { get; } = new KeyControl("3");
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public ButtonControl leftButton { get; } = new ButtonControl("Mouse0");
        public DeltaControl scroll { get; } = new DeltaControl();
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
