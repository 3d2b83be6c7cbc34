// Stand-in for the Unity engine: objects, game objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        /// <summary>
        /// Only a GameObject can be cloned here: passing a component throws InvalidCastException,
        /// whereas Unity clones that component's whole object and returns the copy's matching
        /// component.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)(Object)Engine.Clone((GameObject)(Object)original, parent);

        /// <summary>The object goes at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>The components of this type on active scene objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
            => Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>Set on a prefab's root: an asset, outside the scene, that gets no messages.</summary>
        internal bool asset;

        public int layer;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, typeof(Transform)) { }

        /// <summary>A Transform type among the components (RectTransform) becomes the transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Attach(transformType);
            Engine.objects.Add(this);
            foreach (Type type in components.Where(t => t != transformType)) AddComponent(type);
        }

        internal bool inScene => !transform.root.gameObject.asset && !destroyed;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Sync(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = Attach(type);
            (component as MonoBehaviour)?.Sync();
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>An active scene object with this name.</summary>
        public static GameObject Find(string name)
            => Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>This object's and its active children's components, depth first.</summary>
        public T[] GetComponentsInChildren<T>()
            => Engine.Tree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);

        /// <summary>
        /// Brings the messages in line with the object's state: Awake once the object is active in
        /// the scene (also for a disabled script), then OnEnable or OnDisable as enabled and active
        /// change. Deactivating the object stops its coroutines.
        /// </summary>
        internal void Sync()
        {
            if (Engine.suspended > 0 || destroyed) return;
            bool live() => gameObject.inScene && gameObject.activeInHierarchy;
            if (live() && !awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            bool on = awoken && enabled && live();
            if (on != isOn)
            {
                isOn = on;
                Engine.Send(this, on ? "OnEnable" : "OnDisable");
            }
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }
    }

    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => m_Parent;
            // Only the world position and rotation are kept; localScale stays as it was, so the
            // world scale changes under a scaled parent, whereas Unity's parent setter also
            // adjusts the local scale to keep the world scale.
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParentLocal(value);
                position = p;
                rotation = r;
            }
        }

        internal void SetParentLocal(Transform value)
        {
            m_Parent?.children.Remove(this);
            m_Parent = value;
            value?.children.Add(this);
        }

        public Transform root => m_Parent is null ? this : m_Parent.root;

        public Vector3 position
        {
            get => m_Parent is null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? localRotation : m_Parent.rotation * localRotation;
            set => localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale => m_Parent is null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Builds the point from the world rotation and lossy scale rather than a full matrix, so
        /// for a rotated child of a non-uniformly scaled parent it drops the skew that Unity's
        /// TransformPoint keeps.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position), scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Turns around the object's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    /// <summary>A UI rectangle: anchoredPosition is its local x,y, sizeDelta its size, centred on it.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        /// <summary>
        /// Here it is just localPosition's x and y, with no anchors or pivot; Unity measures it
        /// from the anchors' reference point, so the two differ once the anchors lie away from the
        /// parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
