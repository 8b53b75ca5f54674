// A stand-in for Unity's engine: objects, game objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal static int count;
        internal int id = ++count;
        internal bool destroyed;
        public string name;

        //A destroyed object equals null and is false, as in Unity
        static bool Live(Object o) { return (object)o != null && !o.destroyed; }
        public static implicit operator bool(Object o) { return Live(o); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static bool operator ==(Object a, Object b)
        {
            return Live(a) && Live(b) ? ReferenceEquals(a, b) : Live(a) == Live(b);
        }

        //Copies a game object with its components and children; the copy wakes at once and starts next frame
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy((GameObject)original);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Awake(copy);
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, Time.time + t); }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            if ((object)go == null)
            {
                obj.destroyed = true;
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            go.transform.Attach(null);
            Engine.Remove(go);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get { return active; } }
        internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only the flag changes here; Unity's SetActive also runs OnEnable or OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        /// <summary>
        /// No Awake or OnEnable runs here; Unity calls them on the new component at once when its
        /// object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// This stub also searches inactive children; Unity's GetComponentInChildren skips inactive
        /// objects unless asked to include them.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return found;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.Find(g => g.tag == tag && g.activeInHierarchy);
        }

        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }

        public GUITexture guiTexture { get { return gameObject.guiTexture; } }
        public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
        public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
        public Collider2D collider2D { get { return gameObject.collider2D; } }
        public AudioSource audio { get { return gameObject.audio; } }
        public Camera camera { get { return gameObject.camera; } }
        public Renderer renderer { get { return gameObject.renderer; } }

        //A copy field by field, for Instantiate
        internal virtual Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            c.id = ++count;
            c.started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here enabled is a plain field, so switching it calls nothing; in Unity it is a property
        /// whose change runs OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine, null); }
        public void StartCoroutine(string methodName) { Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        //World values go through the parent chain
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                    localPosition = value;
                else
                {
                    Vector3 s = parent.lossyScale;
                    localPosition = Vector3.Scale(Quaternion.Inverse(parent.rotation) * (value - parent.position), new Vector3(1f / s.x, 1f / s.y, 1f / s.z));
                }
            }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        //Setting the parent keeps the world position
        public Transform parent
        {
            get { return parentTransform; }
            // Only the world position is kept here; Unity's parent setter keeps the world rotation
            // and scale as well.
            set
            {
                Vector3 p = position;
                Attach(value);
                position = p;
            }
        }

        internal void Attach(Transform p)
        {
            if ((object)parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = p;
            if ((object)p != null)
                p.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HideInInspector : System.Attribute { }
    public class ExecuteInEditMode : System.Attribute { }
}
