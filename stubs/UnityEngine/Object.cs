// A stand-in for the Unity engine: objects, game objects, components and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsInactive { Exclude, Include }
    public enum Space { World, Self }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        /// <summary>
        /// Compares by reference only, so a destroyed object does not equal null here, unlike
        /// Unity, whose Equals follows the same destroyed-equals-null rule as ==.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Uses the short type name, so a GameObject prints as "Cube (GameObject)", where Unity
        /// prints the namespace-qualified name, "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Copy(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Copy(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Copy(original, parent, position, rotation);

        public static void Destroy(Object obj)
        {
            if (obj) Engine.pendingDestroys.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>
        /// Searches only the components of scene GameObjects, so asking for GameObject itself or
        /// for a ScriptableObject gives null, unlike Unity, which can return those objects too.
        /// </summary>
        public static T FindAnyObjectByType<T>(FindObjectsInactive findObjectsInactive) where T : Object
        {
            foreach (GameObject go in Engine.sceneObjects)
            {
                if (go.destroyed || (findObjectsInactive == FindObjectsInactive.Exclude && !go.activeInHierarchy)) continue;
                foreach (Component c in go.components)
                    if (c is T t) return t;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            this.components.Add(new Transform { gameObject = this });
            isAsset = Engine.building && Engine.buildingAssets;
            if (!isAsset) Engine.sceneObjects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool live => !isAsset && !destroyed && !Engine.building;

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform();
                return transform;
            }
            if (Engine.IsUiType(type) && !(transform is RectTransform)) ReplaceTransform();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (!isAsset) Engine.RegisterComponent(c);
            if (live && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        void ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rect = new RectTransform { gameObject = this };
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            rect.parentTransform = old.parentTransform;
            rect.children.AddRange(old.children);
            foreach (Transform child in rect.children) child.parentTransform = rect;
            if (old.parentTransform != null)
            {
                int index = old.parentTransform.children.IndexOf(old);
                old.parentTransform.children[index] = rect;
            }
            components[0] = rect;
        }

        internal void RemoveComponent(Component c)
        {
            // Asking to remove the Transform does nothing here and reports no error, whereas Unity
            // refuses to destroy a Transform and logs an error.
            if (c is Transform) return;
            if (c is MonoBehaviour mb && activeInHierarchy && live)
            {
                if (mb.enabled) Engine.Send(mb, "OnDisable");
                if (mb.awoken) Engine.Send(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            components.Remove(c);
            c.destroyed = true;
            Engine.components.Remove(c);
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (wasActive != activeInHierarchy && !isAsset && !destroyed && !Engine.building)
                ActivationChanged(value);
        }

        internal void ActivationChanged(bool nowActive)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || c.gameObject != this) continue;
                if (nowActive) Engine.Wake(c);
                else if (c is MonoBehaviour mb)
                {
                    if (mb.enabled && mb.awoken) Engine.Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.ActivationChanged(nowActive);
        }

        internal void DestroyTree()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyTree();
            bool wasActive = activeInHierarchy && live;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (wasActive && mb.enabled && mb.awoken) Engine.Send(mb, "OnDisable");
                    if (mb.awoken && !isAsset) Engine.Send(mb, "OnDestroy");
                    mb.StopAllCoroutines();
                }
                c.destroyed = true;
                Engine.components.Remove(c);
            }
            if (transform.parentTransform != null) transform.parentTransform.children.Remove(transform);
            destroyed = true;
            Engine.sceneObjects.Remove(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.sceneObjects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.sceneObjects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner != null ? owner.name : base.name; set { if (owner != null) owner.name = value; else base.name = value; } }
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public bool CompareTag(string tag) => owner.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.live && gameObject.activeInHierarchy && mb.awoken)
                    Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool EnabledSilently { set => enabledValue = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = this, routine = routine };
            coroutines.Add(co);
            Engine.coroutines.Add(co);
            // Runs the first step even when the owner is disabled or its GameObject is inactive,
            // whereas Unity logs an error and starts no coroutine on an inactive GameObject.
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object waitingFor;
        internal float resumeAt;
        internal int lastStepFrame = -1;

        internal void Step()
        {
            lastStepFrame = Engine.frameCount;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Report(owner, "coroutine", e);
                more = false;
            }
            if (!more)
            {
                done = true;
                owner.coroutines.Remove(this);
                return;
            }
            waitingFor = routine.Current;
            if (waitingFor is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
        }

        internal bool Ready()
        {
            if (waitingFor is WaitForSeconds) return Time.time >= resumeAt - 1e-5f;
            if (waitingFor is Coroutine inner) return inner.done;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = newParent != null ? newParent.lossyScale : Vector3.one;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetAsLastSibling()
        {
            if (parentTransform == null) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Add(this);
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) localRotation = localRotation * turn;
            else rotation = turn * rotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        public void Rotate(Vector3 axis, float angle) => rotation = rotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // Reads and writes localPosition x and y directly, ignoring anchors and pivot, which
            // Unity takes into account for anchoredPosition. sizeDelta likewise is a plain field
            // that nothing else here reads.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
